/*
 * Moves the player along a PathCreation rail while grinding on the hoverboard. OnTriggerEnter with
 * a grindRail collider attaches its path, and entry speed comes from the rigidbody speed sampled
 * in FixedUpdate. While attached, Update places the object on the path, advances the distance and
 * adjusts speed from vertical input, and it keeps Player.OnRail true so Player's gravity stops. A
 * jump, the rail-end trigger or death calls RailDisconnect, which sets a flag that the next
 * FixedUpdate turns into one upward push and a speed reset.
 */
using UnityEngine;
using PathCreation;

public class PlayerFollower : MonoBehaviour
{
    [Header("Player Info")]
    Player playerInf;
    [HideInInspector] public CharacterInfo charInf;
    PlayerHoverBoard playerHov;
    Rigidbody playerRB;
    public PlayerVisual playerVis;
    public Animator playerAnim;

    [Header("Path Follower Info")]
    public EndOfPathInstruction endOfPathInstruction;
    public PathCreator SetPath;
    public GameObject GrindEffectObj;
    public bool rbAccelActive;
    /// <summary>
    /// Distance along the current path; reset to 0 each frame while off a rail.
    /// </summary>
    public float distanceTravelled;
    public float speed = 55;
    public float playerVel;
    bool isDisconnecting = false;
    ParticleSystem GrindEffect;
    CameraFollowTELRILIN camInf;

    void Start()
    {
        playerInf = Player.current;
        playerHov = playerInf.playerHov;
        playerRB = playerInf.playerRB;
        camInf = CameraFollowTELRILIN.current;
        GrindEffectObj = Instantiate(GrindEffectObj, transform.position, Quaternion.identity);
        GrindEffectObj.transform.parent = gameObject.transform;
        GrindEffect = GrindEffectObj.GetComponent<ParticleSystem>();
    }

    private void Update()
    {
        float vert = GameManager.instance.vert;

        // Dying mid-grind detaches from the rail so death is not spent riding it.
        if (playerInf.isDead)
        {
            if (SetPath != null) 
            { 
                RailDisconnect(false);
                SetPath = null; 
            }
        }
        if (SetPath != null)
        {
            playerInf.OnRail = true;
            playerInf.playerHov.hoverGrindCloud.Stop();
            if (Time.timeScale > 0)
            {
                transform.position = SetPath.path.GetPointAtDistance(distanceTravelled, endOfPathInstruction);
                distanceTravelled += speed * Time.deltaTime;
            }

            // Holding forward adds AccelerationRate per frame while below 250. Otherwise speed
            // drops by 1.5 per frame until it reaches 15, and holding back takes off 1 more, so 20
            // becomes 17.5. These steps are per frame, not scaled by time.
            if (vert > 0 && speed < 250)
            {
                speed += charInf.AccelerationRate;
            }
            else if (speed > 15)
            {
                speed -= 1.5f;
            }
            if (vert < 0 && speed > 15)
            {
                speed -= 1f;
            }

            // Holding speed above 200 keeps scoring the sprint trick.
            if (speed > 200)
            {
                ScoreManager.current.FormTrick("LazerSprint", 2, 0.08f);
            }

            if (Input.GetButtonDown("Jump"))
            {
                RailDisconnect(false);
            }
        }
        else
        {
            playerInf.OnRail = false;
            distanceTravelled = 0;
        }
    }

    private void OnTriggerEnter(Collider other)
    {
        // Rails latch only while the hoverboard is out, and only one path at a time.
        if (playerInf.EnableHBoard)
        {
            if (other.CompareTag("grindRail") && SetPath == null)
            {
                ScoreManager.current.FormTrick("RailLock", 10, 0f);
                SetPath = other.GetComponentInChildren<PathCreator>();
                HoverGrinder helper = other.GetComponent<HoverGrinder>();
                endOfPathInstruction = helper.endOfPathInstruction;
                if (!playerInf.isSpinning)
                {
                    playerVis.RandomRot();
                    playerVis.slerpLock = true;
                }
                else
                {
                    playerVis.RotRefresh();
                }
                playerAnim.SetBool("isGrinding", true);
                AudioManager.instance.Play("hovergrind_init");
                AudioManager.instance.Play("hovergrind_loop");
                // Grinding starts at the player's current physical speed.
                speed = playerVel;
                GrindEffect.Play();
            }
            if (other.CompareTag("grindRail_end") && SetPath != null)
            {
                RailDisconnect(true);
            }
        }
    }

    /// <summary>
    /// Detaches from the rail and sets board acceleration to 450. Reaching the rail's end also adds
    /// a lift and forward push plus a 600 speed boost. The isDisconnecting flag hands the final
    /// upward push to FixedUpdate.
    /// </summary>
    void RailDisconnect(bool isRailEnd)
    {
        ScoreManager.current.FormTrick("EndTie", 10, 0f);
        SetPath = null;
        playerHov.accel = 450;
        playerInf.airTime = 0;
        if (!isDisconnecting)
        {
            isDisconnecting = true;
        }
        if (isRailEnd)
        {
            playerRB.AddRelativeForce(0, 12000.5f, 18000, ForceMode.Acceleration);
            playerInf.SpeedBoost(600);
        }
        if (!playerInf.isSpinning)
        {
            playerVis.RandomRot();
            playerVis.slerpLock = true;
        }
        else
        {
            playerVis.RotRefresh();
        }
        playerAnim.SetBool("isGrinding", false);
        AudioManager.instance.Stop("hovergrind_loop");
        AudioManager.instance.Play("hovergrind_disconnect");
        GrindEffect.Stop();
    }

    private void FixedUpdate()
    {
        // Sampled every physics step so OnTriggerEnter can use it as the grind's starting speed.
        playerVel = playerRB.velocity.magnitude;
        if (isDisconnecting)
        {
            playerRB.AddRelativeForce(0, 12000.5f, 0, ForceMode.Acceleration);
            playerAnim.SetBool("isGrinding", false);
            isDisconnecting = false;
            speed = 0;
        }
    }
}
