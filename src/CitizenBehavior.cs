/*
 * Drives a citizen NPC that walks a NavMeshAgent between randomly reshuffled waypoints. It becomes
 * scared when damaged or when the player shows a weapon within radius, and then heads to a phone
 * booth to call the cops or to a safe point. Update handles state changes, death and hurt
 * recovery, NavigationAI picks waypoints and animation, and FixedUpdate sets scared destinations
 * and reacts to the nearby player. A hoverboard hit hands the body to the Rigidbody, and
 * RefreshCitizen later returns control to the agent. Start needs Player.current and
 * StageManager.current to exist.
 */
using System.Collections;
using UnityEngine;
using UnityEngine.AI;

public class CitizenBehavior : MonoBehaviour
{
    [Header("AI Data")]
    public Target target;
    Rigidbody targetRB;
    NavMeshAgent targetAgent;
    public float radius = 100;
    public float runSpeed = 35;
    public float scaredRunSpeed = 65;
    public bool aiRefreshBuffer;
    public bool isCallingCops;
    public bool isScared;
    /// <summary>
    /// Integer value of the CitizenSmarts read from citizenSprite; FixedUpdate switches on it.
    /// </summary>
    public int setType;

    [Header("Visuals")]
    public CitizenVisual citizenSprite;
    public SpriteRenderer spriteRend;
    public SpriteAlignmentAnimator spriteAnim;
    public GameObject shadow;
    public GameObject callIcon;
    Billboard targetBill_B;
    RotateObject targetSpin;

    [Header("WayPoints")]
    public Transform[] WayPoints;
    public Transform[] SafePoints;
    /// <summary>
    /// Current wander destination, replaced by ShuffleWayPoint every 1.5 to 4.5 seconds.
    /// </summary>
    public Transform setPoint;
    /// <summary>
    /// Chosen once when the citizen first becomes scared, then kept.
    /// </summary>
    public Transform setSafePoint;
    public int currentWayPoint;
    /// <summary>
    /// True while a ShuffleWayPoint run is holding the current waypoint; NavigationAI starts a new
    /// run whenever it is false.
    /// </summary>
    public bool chosenWayPoint;
    Transform setPhoneBooth;
    [Header("Player Data")]
    Player playerInf;
    Transform playerTarget;
    Weapon playerWep;
    [Header("Camera Info")]
    CameraFollowTELRILIN camInf;
    public enum CitizenSmarts
    {
        stupid, smart, snitch
    }
    void Start()
    {
        TargetParams();
        PlayerParams();
        setPoint = WayPoints[Random.Range(0, WayPoints.Length)];
        // Booths are optional; with none, setPhoneBooth stays null and FixedUpdate sends scared
        // citizens straight to a safe point.
        if (StageManager.current.phoneBooths.Length != 0) { setPhoneBooth = StageManager.current.phoneBooths[Random.Range(0, StageManager.current.phoneBooths.Length)]; }
    }
    void TargetParams()
    {
        target = GetComponent<Target>();
        targetAgent = GetComponent<NavMeshAgent>();
        targetAgent.speed = runSpeed;
        targetRB = target.targetRB;
        targetBill_B = target.targetBill_B;
        targetSpin = target.targetSpin;
        setType = (int)citizenSprite.citizenType;
        SpriteSet();
    }
    void PlayerParams()
    {
        playerInf = Player.current;
        playerWep = playerInf.GetComponent<Weapon>();
        playerTarget = playerInf.transform;
        camInf = CameraFollowTELRILIN.current;
    }
    /// <summary>
    /// Copies the asset's per-direction sprite arrays into the animator's slots, where 0 is idle, 1
    /// is running and 2 is hurt, matching the targetAnimation values set elsewhere.
    /// citizenSprite.animRate needs at least as many entries as spriteAnim.animations.
    /// </summary>
    void SpriteSet()
    {
        for (int i = 0; i < spriteAnim.animations.Length; i++)
        {
            spriteAnim.animations[i].animationRate = citizenSprite.animRate[i];
            switch (i) // Set states
            {
                case 0: // Idle
                    spriteAnim.animations[0].away = citizenSprite.idleAway;
                    spriteAnim.animations[0].right = citizenSprite.idleRight;
                    spriteAnim.animations[0].towards = citizenSprite.idleTowards;
                    spriteAnim.animations[0].left = citizenSprite.idleLeft;
                    break;

                case 1: // Running
                    spriteAnim.animations[1].away = citizenSprite.runningAway;
                    spriteAnim.animations[1].right = citizenSprite.runningRight;
                    spriteAnim.animations[1].towards = citizenSprite.runningTowards;
                    spriteAnim.animations[1].left = citizenSprite.runningLeft;
                    break;

                case 2: // Hurt
                    spriteAnim.animations[2].away = citizenSprite.hurting;
                    spriteAnim.animations[2].right = citizenSprite.hurting;
                    spriteAnim.animations[2].towards = citizenSprite.hurting;
                    spriteAnim.animations[2].left = citizenSprite.hurting;
                    break;
            }
        }
    }
    void Update()
    {
        if (playerInf.Health <= 0) { isScared = false; } // Ditch player object dodging
        if (isCallingCops)
        {
            callIcon.SetActive(true);
            // The agent is only stopped or resumed while enabled, since knockback and death
            // disable it.
            if (targetAgent.enabled is true) { targetAgent.isStopped = true; }
        }
        else
        {
            callIcon.SetActive(false);
            if (targetAgent.enabled is true) { targetAgent.isStopped = false; }
        }

        if (target.Health <= 0) // Citizen shut down if health drains
        {
            StopAllCoroutines();
            targetAgent.enabled = false;
            // Physics takes over the body, and the return below skips all AI once dead.
            targetRB.isKinematic = false;
            if (target.deathInit)
            {
                targetRB.AddForce(0, 32000, 0, ForceMode.Acceleration);
                targetSpin.rotZ = Random.Range(-60, 60);
            }
            return;
        }
        // Any drop below the Health held in targetInf makes the citizen flee.
        if (target.Health < target.targetInf.Health) { isScared = true; }

        if (target.isHurt is true) // Cooldown
        {
            isCallingCops = false;
            // Restarting RefreshCitizen makes the recovery wait count from the latest hit.
            StopCoroutine("RefreshCitizen");
            chosenWayPoint = false;
            aiRefreshBuffer = false;
            if (aiRefreshBuffer is false) { StartCoroutine("RefreshCitizen"); }
            // Consuming the flag makes this block run once per hit.
            target.isHurt = false;
        }
        if (aiRefreshBuffer is true) { spriteAnim.targetAnimation = 2; }

        NavigationAI();
        // While grounded the tilt eases one degree per frame toward zero, e.g. a rotZ of 30 is
        // upright after 30 frames.
        if (target.IsGrounded is true && Mathf.Abs(targetSpin.rotZ) > 0) { targetSpin.rotZ += Mathf.Sign(-targetSpin.rotZ); }
    }
    void NavigationAI()
    {
        if (target.IsGrounded is true) { shadow.SetActive(true); } else { shadow.SetActive(false); }

        if (targetAgent.enabled is true)
        {
            if (chosenWayPoint is false)
            {
                int randVal = Random.Range(0, WayPoints.Length);
                float randRate = Random.Range(1.5f, 4.5f);
                // ShuffleWayPoint raises chosenWayPoint before yielding, so only one run is
                // started at a time.
                StartCoroutine(ShuffleWayPoint(randVal, randRate));
            }
            if (isScared)
            {
                // Scared citizens get their destination in FixedUpdate; here only the safe point
                // and the faster speed are set.
                if (!setSafePoint) { setSafePoint = SafePoints[Random.Range(0, SafePoints.Length)]; }
                targetAgent.speed = scaredRunSpeed;
            }
            else { targetAgent.SetDestination(setPoint.position); }
            // Above a speed of 3 the running animation shows, otherwise idle.
            if (targetAgent.velocity.magnitude > 3) { spriteAnim.targetAnimation = 1; } else { spriteAnim.targetAnimation = 0; }
        }
    }
    IEnumerator ShuffleWayPoint(int wayPoint, float timer)
    {
        chosenWayPoint = true;
        setPoint = WayPoints[wayPoint];
        yield return new WaitForSeconds(timer);
        chosenWayPoint = false;
    }
    /// <summary>
    /// Knockback recovery: the agent is off and the body falls freely, grounding is polled every
    /// 0.01 s, then after 2.5 more seconds the billboard, upright rotation, kinematic body and
    /// agent are restored. aiRefreshBuffer stays true throughout, which holds the hurt animation in
    /// Update.
    /// </summary>
    IEnumerator RefreshCitizen()
    {
        isCallingCops = false;
        aiRefreshBuffer = true;
        targetAgent.enabled = false;
        targetRB.isKinematic = false;
        targetAgent.velocity = new Vector3(0, 0, 0);
        while (target.IsGrounded is false) { yield return new WaitForSeconds(0.01f); }
        yield return new WaitForSeconds(2.5f);
        targetBill_B.enabled = true;
        transform.rotation = Quaternion.Euler(transform.eulerAngles.x, transform.eulerAngles.y, 0);
        spriteAnim.targetAnimation = 0;
        targetRB.isKinematic = true;
        targetAgent.enabled = true;
        aiRefreshBuffer = false;
    }
    void FixedUpdate()
    {
        if (playerInf.isDead is true) { return; } // Player died
        if (target.Health <= 0) { return; } // Citizen died
        if (setPhoneBooth && targetAgent.enabled is true)
        {
            float setDist = Vector3.Distance(setPhoneBooth.position, transform.position);
            PhoneBooth targPhone = setPhoneBooth.GetComponentInParent<PhoneBooth>();
            // A booth takes at most 5 callers; when it is full, a scared citizen that isn't
            // calling heads to its safe point instead.
            if (isScared is true && targPhone.citizenUsers.Count < 5)
            {
                targetAgent.SetDestination(setPhoneBooth.position);
                // Within 9.5 units the citizen registers once, halts and starts calling; moving
                // out unregisters it and ends the call.
                if (setDist <= 9.5f)
                {
                    if (!targPhone.citizenUsers.Contains(gameObject))
                    {
                        targetAgent.velocity = Vector3.zero;
                        isCallingCops = true;
                        targPhone.citizenUsers.Add(gameObject);
                    } 
                }
                else { targPhone.citizenUsers.Remove(gameObject); isCallingCops = false; }
            }
            else if (isScared is true && setSafePoint && isCallingCops is false) { targetAgent.SetDestination(setSafePoint.position); }
        }
        // Without a booth a scared citizen heads straight for its safe point.
        else if (targetAgent.enabled is true && isScared is true && setSafePoint) { targetAgent.SetDestination(setSafePoint.position); }
        float distance = Vector3.Distance(playerTarget.position, transform.position);
        // Reactions to the player only happen within radius, 100 units by default.
        if (distance <= radius)
        {
            if (!isScared)
            {
                // A stupid citizen is scared only by an active weapon with currentWeapon above 0,
                // a smart one by currentWeapon above 0 alone; a snitch has no case and is never
                // scared this way.
                switch (setType)
                {
                    case (int)CitizenSmarts.stupid: // Stupid
                        if (playerWep.isWeaponActive is true && playerWep.currentWeapon > 0)
                        {
                            spriteAnim.targetAnimation = 2;
                            isScared = true;
                        }
                        break;
                   case (int)CitizenSmarts.smart: // Smart
                        if (playerWep.currentWeapon > 0) { isScared = true; }
                        break;
                }
            }

            if (distance <= 7.5f && playerInf.EnableHBoard is true && targetBill_B.enabled is true) // Hit by Hoverboard
            { 
                // Disabling the billboard marks the citizen as already hit, so this check cannot
                // fire again until RefreshCitizen re-enables it.
                targetBill_B.enabled = false;
                targetSpin.rotZ = Random.Range(-60, 60);
                AudioManager.instance.Play("destructible_dmg");
                targetAgent.enabled = false;
                targetRB.isKinematic = false;
                // Integer ranges exclude the top, so the upward force is 6500 to 8199 and the
                // sideways velocity -200 to 199.
                targetRB.AddForce(0, Random.Range(6500, 8200), 0, ForceMode.Acceleration);
                targetRB.velocity = new Vector3(Random.Range(-200, 200), targetRB.velocity.y, targetRB.velocity.z);
                // Update sees isHurt and starts RefreshCitizen.
                target.isHurt = true;
            }
        }
    }
}
