/*
 * Runs the player character: it loads the selected character's stats and model, switches between
 * on-foot and hoverboard control, and applies its own gravity and ground checks. Start calls
 * SetCharacter, which copies the chosen CharacterInfo and the new model's PlayerVisual and
 * Animator into the movement, hoverboard and rail-follower components, so those must be assigned
 * first. Each frame Update clamps stats, triggers death once and handles the board toggle, while
 * FixedUpdate adds air-time-scaled gravity unless an action or rail grind is running. Coroutines
 * time the board-toggle cooldown, invincibility after a hit and gradual armor decay above its
 * maximum.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

public class Player : MonoBehaviour
{
    /// <summary>
    /// Set in Awake so other components can reach the single active player through Player.current.
    /// </summary>
    public static Player current;

    /// <summary>
    /// Shared base gravity; FixedUpdate multiplies it by the current character's GravityScale.
    /// </summary>
    public static float globalGravity = -16.81f;

    #region Character Info
    [Header("Character Info")]
    public int currentCharacter = 0;
    public CharacterInfo charInf;
    /// <summary>
    /// Built in Start from the unlocked characters; currentCharacter indexes into it, so it must
    /// stay within 0 to Length - 1.
    /// </summary>
    CharacterInfo[] charInfSet;
    #endregion

    #region Character Visuals
    [Header("Character Visuals")]
    public PlayerVisual playerVis;
    public GameObject playerModel;
    public bool isSpinning;
    Animator playerAnim;
    float GroundOffset;
    float HoverOffset;
    #endregion

    #region UI Visuals
    [Header("UI Visuals")]
    public Transform driftMeter;
    public Transform fullDriftMeter;
    public Animator driftMeterAnim;
    #endregion

    [Header("Player Effects")]
    public PlayerEffects playerFX;

    #region Movement Data
    [Header("Movement Data")]
    public Rigidbody playerRB;
    bool ignoreCtrl;

    #region On Foot
    [Header("On Foot")]
    public PlayerMovement playerMov;
    #endregion

    #region Hoverboard
    [Header("Hoverboard")]
    public PlayerHoverBoard playerHov;
    public PlayerFollower playerFol;
    public bool EnableHBoard;
    public bool OnRail;
    [HideInInspector] public bool isDrifting;
    GameObject HoverboardTrail;
    public bool hovSwitch = true;
    /// <summary>
    /// True for the 0.5 s SwitchBuffer window, blocking another board toggle.
    /// </summary>
    bool switchCooldown;
    #endregion
    #endregion

    #region Player Weaponry
    [Header("Player Weaponry")]
    public Weapon playerWep;
    public MeleeWeapon playerMeleeWep;
    public FistCombat playerFists;
    #endregion

    #region Player Gravity / Jumping
    [Header("Player Gravity / Jumping")]
    public float airTime;
    public int jumps;
    public int maxJumps;
    public bool IsGrounded;
    public bool ifJumpPressed;
    /// <summary>
    /// Recomputed each FixedUpdate after it is applied, so each step uses the value from the
    /// previous step.
    /// </summary>
    Vector3 gravity;
    #endregion

    #region Player Stats
    [Header("Player Stats")]
    public int Health;
    public int maxHealth;
    public int Armor;
    public int maxArmor;
    public float currentKarma;
    public float maxKarma;
    public bool inAction;
    public bool isInvincible;
    public bool isArmorShrinking;
    public bool isDead;
    #endregion

    [HideInInspector] public CameraFollowTELRILIN camInf;
    CharacterUI charUI;

    void Awake()
    {
        current = this;
    }

    void Start()
    {
        camInf = CameraFollowTELRILIN.current;
        charUI = CharacterUI.current;
        playerFX.HoverboardWindSpark.SetActive(false);
        charInfSet = GameManager.instance.charPrefs.unlockedCharacters.ToArray();
        currentCharacter = GameManager.instance.selectedCharacter;
        SetCharacter();
    }

    /// <summary>
    /// Destroys the old model, loads the indexed character and resets Health and Armor to that
    /// character's starting values, so switching characters mid-level also restores stats. The new
    /// model is parented to the player and lowered by GroundOffset.
    /// </summary>
    void SetCharacter()
    {
        if (playerModel != null) { Destroy(playerModel); }
        charInf = charInfSet[currentCharacter];
        maxHealth = charInf.MaxHealth;
        maxArmor = charInf.MaxArmor;
        charUI.charInf = charInf;
        playerMov.charInf = charInf;
        playerHov.charInf = charInf;
        playerFol.charInf = charInf;
        Health = charInf.StartingHealth;
        Armor = charInf.StartingArmor;
        GameObject model = Instantiate(charInf.PlayerModel, transform.position, Quaternion.identity);
        model.transform.parent = gameObject.transform;
        model.transform.rotation = transform.rotation;
        playerModel = model;
        playerVis = playerModel.GetComponent<PlayerVisual>();
        playerAnim = playerModel.GetComponent<Animator>();
        playerMov.playerModel = playerModel.transform;
        playerMov.playerAnim = playerVis.playerAnim;
        playerMov.playerVis = playerVis;
        playerHov.playerModel = playerModel.transform;
        playerHov.playerVis = playerVis;
        playerHov.playerAnim = playerVis.playerAnim;
        playerHov.Base = playerModel.transform;
        playerFol.playerVis = playerVis;
        playerFol.playerAnim = playerVis.playerAnim;
        HoverboardTrail = playerVis.hoverTrail;
        HoverboardTrail.SetActive(false);
        HoverOffset = charInf.HoverOffset;
        GroundOffset = charInf.GroundOffset;
        Vector3 pos = new Vector3(transform.position.x, transform.position.y - GroundOffset, transform.position.z);
        playerVis.transform.position = pos;
        // Runs on every character change, including the J/K switches, not only at start.
        SummonStoreManager.current.SummonShopInit();
    }

    void Update()
    {
        // Skips all per-frame logic while the game is paused.
        if (Time.timeScale == 0) { return; }
        if (!ignoreCtrl && !inAction)
        {
            HoverboardSwitch();
        }

        StatParams();

        // Keeps stats in range while alive; once dead it pins the model at ground height and calls
        // DisableCtrl every frame.
        void StatParams()
        {
            if (isDead == false)
            {
                if (Health > maxHealth) { Health = maxHealth; }

                // Armor above its cap drops by 1 and then waits 1.85 s, so 3 extra armor takes
                // about 5.5 s to drain.
                if (Armor > maxArmor && !isArmorShrinking)
                {
                    Armor--;
                    StartCoroutine("ArmorShrink", 1.85f);
                }

                // DeathEvent fires once because isDead is set right after and this branch then no
                // longer runs.
                if (Health <= 0 && !isDead)
                {
                    GameManager.instance.DeathEvent();
                    isDead = true;
                }

                if (currentKarma > maxKarma) { currentKarma = maxKarma; }
                ifJumpPressed = playerMov.ifJumpPressed;
                maxJumps = charInfSet[currentCharacter].MaxJumps;

                if (!inAction)
                {
                    if (!IsGrounded) { airTime += 15.5f * Time.deltaTime; }
                    else { airTime = 0; }
                }
                else { airTime = 0; }
            }
            else
            {
                Vector3 pos = new Vector3(transform.position.x, transform.position.y - GroundOffset, transform.position.z);
                playerVis.transform.position = pos;
                playerFX.MeleeWepCharged.Stop();
                DisableCtrl();
            }
        }

        // J and K step through unlocked characters and stop at the ends of the array.
        if (Input.GetKeyDown(KeyCode.J) && currentCharacter > 0) { currentCharacter--; SetCharacter(); }
        if (Input.GetKeyDown(KeyCode.K) && currentCharacter < charInfSet.Length - 1) { currentCharacter++; SetCharacter(); }
        isDrifting = playerHov.isDrifting;
        camInf.isDrifting = isDrifting;
        HoverOffset = charInf.HoverOffset;
        GroundOffset = charInf.GroundOffset;
        var effectSpace = HoverboardTrail.GetComponent<ParticleSystem>().main;

        // Local simulation space keeps trail particles attached to the board while it spins, and
        // world space leaves them behind as it moves.
        if (isSpinning)
        {
            if (effectSpace.simulationSpace != ParticleSystemSimulationSpace.Local)
            {
                effectSpace.simulationSpace = ParticleSystemSimulationSpace.Local;
            }
        }
        if (!isSpinning)
        {
            if (effectSpace.simulationSpace != ParticleSystemSimulationSpace.World)
            {
                effectSpace.simulationSpace = ParticleSystemSimulationSpace.World;
            }
        }
        
        // Falling below the stage's reset height restarts the stage.
        if (transform.position.y < GameManager.instance.FallResetDistance)
        {
            GameManager.instance.ResetStage();
        }
    }

    /// <summary>
    /// Fists and the hoverboard are not turned back on here; the melee weapon is enabled only if
    /// the current weapon is a melee one.
    /// </summary>
    public void EnableCtrl()
    {
        playerMov.enabled = true;
        playerWep.enabled = true;
        if (playerWep.weapons[playerWep.currentWeapon].weaponInf.isMeleeWeapon)
        playerMeleeWep.enabled = true;
        ignoreCtrl = false;
    }
    /// <summary>
    /// Dismounts the board first, with the same effects as a manual dismount, then disables every
    /// control component.
    /// </summary>
    public void DisableCtrl()
    {
        if (EnableHBoard)
        {
            playerHov.ResetHov();
            playerAnim.SetTrigger("hoveroff");
            AudioManager.instance.Play("hovertoggle_off");
            HoverboardTrail.SetActive(false);
            playerFX.HoverboardWindSpark.SetActive(false);
            camInf.isHoverboard = false;
            camInf.RefreshAngle();
            EnableHBoard = false;
        }
        playerVis.RotRefresh();
        playerHov.enabled = false;
        playerMov.enabled = false;
        playerWep.enabled = false;
        playerFists.enabled = false;
        playerMeleeWep.enabled = false;
        ignoreCtrl = true;
    }

    /// <summary>
    /// Runs each frame and reapplies the current mode's model height, drag and enabled component,
    /// and only then checks for a toggle.
    /// </summary>
    void HoverboardSwitch()
    {
        if (EnableHBoard)
        {
            Vector3 pos = new Vector3(transform.position.x, transform.position.y - HoverOffset, transform.position.z);
            playerVis.transform.position = pos;
            playerRB.drag = charInfSet[currentCharacter].HoverDrag;
            playerRB.angularDrag = charInfSet[currentCharacter].HoverTurnDrag;
            playerMov.enabled = false;
            playerHov.enabled = true;
            // The isHovering flag makes the mount effects and sound play once per mount rather
            // than every frame.
            if (!playerAnim.GetBool("isHovering"))
            {
                HoverboardTrail.SetActive(true);
                camInf.isHoverboard = true;
                playerAnim.SetTrigger("hoverinit");
                AudioManager.instance.Play("hovertoggle_on");
                playerAnim.SetBool("isHovering", true);
            }
            playerFX.HoverboardWindSpark.SetActive(IsGrounded);
        }
        else
        {
            Vector3 pos = new Vector3(transform.position.x, transform.position.y - GroundOffset, transform.position.z);
            playerVis.transform.position = pos;
            playerRB.drag = charInfSet[currentCharacter].RunDrag;
            playerRB.angularDrag = charInfSet[currentCharacter].RunTurnDrag;
            playerMov.enabled = true;
            playerHov.enabled = false;
            playerAnim.SetBool("isHovering", false);
            playerFX.HoverboardWindSpark.SetActive(false);
        }
        // A toggle is allowed only off cooldown, when not drifting, spinning or ground-grinding,
        // and when Crouch is not held unless grounded.
        hovSwitch = !switchCooldown && !isDrifting && !isSpinning && !playerHov.isGroundGrinding && (!Input.GetButton("Crouch") || IsGrounded == true);
        if (!hovSwitch) { return; }
        if (Input.GetButtonDown("Hoverboard Toggle") && hovSwitch && OnRail == false)
        {
            if (!EnableHBoard)
            {
                playerRB.AddForce(0, 7500, 0, ForceMode.Impulse);
                // Carries current speed into board acceleration: moving at 20 adds 150.
                playerHov.accel += playerRB.velocity.magnitude * 7.5f;
                if (!IsGrounded)
                {
                    playerRB.AddRelativeForce(0, 0, 7500, ForceMode.Acceleration);
                    // Mounting in mid-air also pushes forward and, with Fire2 held, gives the
                    // model a random rotation.
                    if (Input.GetButton("Fire2")) { playerVis.RandomRot(); }
                }
                EnableHBoard = true;
                StartCoroutine("SwitchBuffer");
                hovSwitch = false;
            }
            else
            {
                playerHov.accel = 0;
                playerAnim.SetTrigger("hoveroff");
                AudioManager.instance.Play("hovertoggle_off");
                HoverboardTrail.SetActive(false);
                playerFX.HoverboardWindSpark.SetActive(false);
                camInf.isHoverboard = false;
                camInf.RefreshAngle();
                EnableHBoard = false;
                StartCoroutine("SwitchBuffer");
                hovSwitch = false;
                // Dismounting on the ground adds a small hop.
                if (IsGrounded) { playerRB.AddForce(0, 7500, 0, ForceMode.Impulse); }
            }
        }
    }

    /// <summary>
    /// Locks toggling for 0.5 s and sets the weapon's isWeaponActive flag for that time, then
    /// reopens hovSwitch.
    /// </summary>
    IEnumerator SwitchBuffer()
    {
        switchCooldown = true;
        playerWep.isWeaponActive = true;
        yield return new WaitForSeconds(0.5f);
        playerWep.isWeaponActive = false;
        switchCooldown = false;
        hovSwitch = true;
    }

    public enum KnockbackTypes
    {
        None,
        Knockback,
        Stop,
    }

    /// <summary>
    /// Ignored while invincible or dead. Without armor piercing, about 66% of the damage, rounded
    /// to the nearest integer and capped at current armor, goes to armor. For example, 10 damage
    /// with 5 armor gives 7, capped to 5, so Health loses 5 and Armor becomes 0; with 20 armor,
    /// Armor loses 7 and Health 3.
    /// </summary>
    public void RecieveDamage(int damage, KnockbackTypes knockbackType, bool piercesArmor)
    {
        if (!isInvincible && !isDead)
        {
            if (!piercesArmor)
            {
                float armorAbsorb = 0.66f;
                int damageToArmor = Mathf.Min(System.Convert.ToInt32(damage * armorAbsorb), Armor);
                damage -= damageToArmor;
                Armor -= damageToArmor;
            }
            Health -= damage;

            if (!isInvincible)
            {
                CharAvatar.current.StopAllCoroutines();
                CharAvatar.current.StartCoroutine("HurtFace");
            }

            // None applies no movement change.
            switch (knockbackType)
            {
                case KnockbackTypes.Knockback:
                    // Relative impulse that lifts the player and throws it backwards, reusing the
                    // current x velocity as the sideways part.
                    playerRB.AddRelativeForce(playerRB.velocity.x, 82000, -169600, ForceMode.Impulse);
                    break;
                case KnockbackTypes.Stop:
                    // Stop halts the player outright and cancels any stored drift boost.
                    if (playerHov.DriftBoost > 0) { playerHov.DriftBoost = 0; }
                    playerRB.velocity = Vector3.zero;
                    break;
            }

            Camera.main.GetComponent<ObjectShake>().Shake(0.2f, 0.85f);
            AudioManager.instance.Play("playerHurt");
            ObjectPool.PlaySound(charInfSet[currentCharacter].hurtSFX[UnityEngine.Random.Range(0, charInfSet[currentCharacter].hurtSFX.Length)], 0.6f);
            // Grants 1.5 s of invincibility, during which the model blinks.
            StartCoroutine("Invincible", 1.5f);
            isInvincible = true;
        }
    }

    IEnumerator ArmorShrink(float time)
    {
        isArmorShrinking = true;
        yield return new WaitForSeconds(time);
        isArmorShrinking = false;
    }

    IEnumerator Invincible(float time)
    {
        playerVis.StartCoroutine("Blink", time);
        yield return new WaitForSeconds(time);
        isInvincible = false;
    }

    /// <summary>
    /// The add is skipped only when karma is already full, so one gain can overshoot; Update clamps
    /// it to maxKarma on the next frame.
    /// </summary>
    public void GainKarma(float karma)
    {
        if (currentKarma < maxKarma)
        {
            currentKarma += karma;
        }
        charUI.UpdateKarmaSwirls(karma);
    }

    /// <summary>
    /// A boost above 10 widens the camera counter to 70, otherwise 65. Forward acceleration is
    /// BoostPower × 28.5, so a rail-end boost of 600 gives 17100.
    /// </summary>
    public void SpeedBoost(float BoostPower)
    {
        if (BoostPower > 10)
        {
            camInf.PerspCamCounter = 70;
        }
        else
        {
            camInf.PerspCamCounter = 65;
        }
        playerRB.AddRelativeForce(0, 0, BoostPower * 28.5f, ForceMode.Acceleration);
        AudioManager.instance.Play("speedboost");
        charUI.BoostVisual();
    }

    void FixedUpdate()
    {
        #region Gravity
        Gravity();
        void Gravity()
        {
            // Actions and rail grinding manage their own motion, so gravity and ground checks stop
            // while they run, and IsGrounded keeps its last value.
            if (inAction) { return; }
            if (OnRail) { return; }
            if (!IsGrounded)
            {
                // Extra fall force grows with air time: after 1 s airborne, airTime is 15.5 and
                // this adds 542.5 downward.
                playerRB.AddRelativeForce(0, -airTime * 35, 0, ForceMode.Acceleration);
                playerRB.AddRelativeForce(gravity, ForceMode.Acceleration);
            }
            float sizeOffset = GetComponent<Collider>().bounds.extents.y;
            bool groundBuffer = IsGrounded;
            // Ground test: a 0.2-radius sphere cast straight down, reaching half the collider's
            // height plus 0.8.
            IsGrounded = Physics.SphereCast(transform.position, 0.2f, Vector3.down, out RaycastHit hit, sizeOffset + 0.8f);
            gravity = globalGravity * charInfSet[currentCharacter].GravityScale * Vector3.up;
            // On the frame the player lands, the model's yaw snaps to the camera's rotY.
            if (groundBuffer == false && IsGrounded == true && playerMov)
            {
                playerModel.transform.rotation = Quaternion.Euler(0, camInf.rotY, 0);
            }
        }
        #endregion
    }

    private void OnDrawGizmos()
    {
        Gizmos.color = Color.red; // Set the color of the Gizmo
        Gizmos.DrawWireSphere(transform.position, 5f); // Draw the sphere at the player's position with the specified radius
    }
}
