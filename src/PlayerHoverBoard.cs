/*
 * Drives the hoverboard mode of a player. Update reads input from GameManager into fields and runs
 * jumping, ground grinding, particle effects and the charge release; FixedUpdate applies thrust
 * and drift physics from the same fields. DriftBoost is the central shared value: HoverDrift
 * builds it while Jump and a strafe are held at speed, ChargeParams spends it as a speed boost and
 * ram window when Jump is released, and OnCollisionStay spends it on contact damage. Flags such as
 * ifJumpPressed and isCharging carry requests between the per-frame and the physics-step methods.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// Main script for players hoverboard mechanics
/// Handles movement, trick detection, effects and collisions
/// </summary>
public class PlayerHoverBoard : MonoBehaviour {

    public enum HoverAction {
        none,
        drifting,
        grinding,
        onRail
    }

    public HoverAction currentHoverAction;

    #region References
    [Header("Player References")]
    Player playerInf;
    Rigidbody playerRB;
    CapsuleCollider playerCollider;
    [HideInInspector]
    public CharacterInfo charInf;
    [HideInInspector]
    public PlayerVisual playerVis;
    [HideInInspector]
    public Animator playerAnim;

    [HideInInspector]
    public Transform playerModel;
    [HideInInspector]
    public Transform Base;
    [HideInInspector]
    public Transform Torso;

    [Header("Camera / UI")]
    CameraFollowTELRILIN camInf;
    CharacterUI charUI;
    ObjectShake camShake;
    #endregion

    #region Main Private
    [Header("Hoverboard Values")]
    public float accel;
    public int trickCounter;
    float airTime;

    int maxJumps;
    int currentJumps;

    /// <summary>
    /// Set in Update when a jump is detected. HoverMove consumes it in FixedUpdate, applying the
    /// upward impulse and clearing it.
    /// </summary>
    bool ifJumpPressed;

    /// <summary>
    /// Drift charge. HoverDrift grows it, it decays 0.5 per physics step while drifting, and both
    /// the charge release and contact damage spend it.
    /// </summary>
    public float DriftBoost;

    /// <summary>
    /// Time.time before which OnCollisionStay deals no further drift damage.
    /// </summary>
    float nextDamage;
    #endregion

    #region Effects
    [Header("Effects")]
    public GameObject hoverTrail;
    public GameObject impactKickEffect;
    public GameObject driftSparkEffect;

    /// <summary>
    /// EffectInit attaches no PositionSet to this cloud, unlike the kick and spark effects.
    /// </summary>
    public ParticleSystem hoverGrindCloud;

    ParticleSystem impactKick;
    ParticleSystem driftSpark;
    #endregion

    #region Conditions
    [Header("Hoverboard Conditions")]

    public bool isDrifting;
    /// <summary>
    /// True during the 0.2 s ram window opened by ChargeAttack. While it is set, ChargeParams
    /// sphere-casts ahead for targets every frame.
    /// </summary>
    public bool isCharging;

    public bool isGroundGrinding;


    #endregion

    #region Local Audio
    /// <summary>
    /// Latch that lets one strafe press trigger a single impact kick. It clears when horiz returns
    /// to zero.
    /// </summary>
    bool impactKicked;
    /// <summary>
    /// Lets the drift-spin sound play once on crossing 60% of DriftBoostMax rather than every step.
    /// </summary>
    bool DriftSpinSFX;
    #endregion


    #region Input
    /// <summary>
    /// Collect input values float and bool values
    /// </summary>
    [Header("Input Values")]
    float horiz, vert, Jump, focus, crouch, sprint;
    #endregion

    // Start is called before the first frame update
    void Start () {
        // Player must be fetched first, because the rigidbody and model are taken from it.
        playerInf = GetComponent<Player> ();
        playerRB = playerInf.playerRB;

        playerCollider = GetComponent<CapsuleCollider> ();

        playerModel = playerInf.playerModel.transform;

        charUI = CharacterUI.current;
        camInf = CameraFollowTELRILIN.current;

        camShake = Camera.main.GetComponent<ObjectShake> ();

        EffectInit ();
    }

    /// <summary>
    /// Caches the particle systems and adds a PositionSet to each effect object, offset 3 and 2
    /// units below the player. Each call adds another PositionSet, so this should run only once.
    /// </summary>
    private void EffectInit () {
        #region End Hover Kick Effects
        impactKick = impactKickEffect.GetComponent<ParticleSystem> ();
        PositionSet impactPos = impactKickEffect.AddComponent<PositionSet> ();
        impactPos.SetToPlayer = true;
        impactPos.positionAdjust = new Vector3 (0f, -3f, 0f);
        #endregion


        #region Hover Drift Spark
        driftSpark = driftSparkEffect.GetComponent<ParticleSystem> ();
        PositionSet driftPos = driftSparkEffect.AddComponent<PositionSet> ();
        driftPos.SetToPlayer = true;
        driftPos.positionAdjust = new Vector3 (0f, -2f, 0f);
        #endregion
    }

    // Update is called once per frame
    void Update () {
        // While paused, no input is read and no state changes, so drift and grind values freeze.
        if (Time.timeScale <= 0) {
            return;
        }

        SetParams ();

        charUI.DriftbarUpdate (DriftBoost);
        HoverJump ();
        GroundGrindParams ();
        HoverEffects ();

        //Charge/Ram collision
        ChargeParams();

        #region Local Function - SetParams
        void SetParams () {
            GameManager gm = GameManager.instance;

            horiz = gm.horiz;
            vert = gm.vert;
            Jump = gm.jump;
            focus = gm.focus;
            crouch = gm.crouch;

        }
        #endregion
    }

    /// <summary>
    /// Zeroes thrust and drift charge and stops the kick and spark effects. The drift and spin
    /// flags are left unchanged.
    /// </summary>
    public void ResetHov () {
        accel = 0f;
        DriftBoost = 0f;

        impactKick.Stop ();
        driftSpark.Stop ();
    }

    #region Charge/Ram Params
    void ChargeParams () {
        // Releasing Jump while charge remains fires the slingshot and starts ChargeAttack.
        // ChargeAttack zeroes DriftBoost before its first yield, so this branch runs only on the
        // frame of release.
        if (Jump == 0 && DriftBoost > 0) {
            playerVis.RotRefresh ();
            playerInf.isSpinning = false;
            playerVis.playerAnim.SetBool ("isSpinning", false);
            // The bonus trick needs more than 70% of the maximum. With DriftBoostMax 100, a charge
            // of 80 scores Slingshot and a charge of 60 does not.
            if (DriftBoost > charInf.DriftBoostMax * 0.7f) {
                ScoreManager.current.FormTrick ("Slingshot", 15, 0);
            }

            StartCoroutine ("ChargeAttack");
        }

        if (isCharging) {
            // The sphere is five units wide and is cast 55 units forward from the world position,
            // also while a moving platform carries the player.
            RaycastHit[] hits = Physics.SphereCastAll (new Vector3 (transform.position.x, transform.position.y, transform.position.z), 5f, transform.forward, 55f);

            foreach (RaycastHit hit in hits) {
                if (hit.collider.CompareTag ("target")) {

                    ScoreManager.current.FormTrick ("Ramburst", 5, 0);
                    // Damage is an integer from 10 to 24, because the integer Random.Range
                    // excludes its upper bound. Target is searched from the hit collider upward.
                    hit.collider.GetComponentInParent<Target> ().RecieveDamage (Random.Range (10, 25), true);

                    camShake.Shake (.5f, 0.95f);
                    StopCoroutine ("ChargeAttack");
                    // Clearing the flag and leaving the loop stop any further hits during this charge.
                    isCharging = false;
                    break;
                }
            }
        }
    }
    #endregion


    #region Charge Attack
    /// <summary>
    /// Saves and clears the charge, ends the drift, waits 0.05 s, then opens a 0.2 s ram window
    /// with a speed boost of twenty times the saved charge. For example, a charge of 80 gives
    /// SpeedBoost(1600).
    /// </summary>
    IEnumerator ChargeAttack () {
        float tempBoost = DriftBoost;

        DriftBoost = 0f;
        playerInf.isSpinning = false;
        isDrifting = false;

        yield return new WaitForSeconds (.05f);
        isCharging = true;

        playerInf.SpeedBoost (tempBoost * 20);
        yield return new WaitForSeconds (0.2f);
        isCharging = false;
    }
    #endregion

    #region Hover Jump
    /// <summary>
    /// Parameters for jumping while using hoverboard
    /// </summary>
    public void HoverJump () {
        //Local Values that pull from Player script
        currentJumps = playerInf.jumps;
        // These are snapshots of Player's values. currentJumps is read before the mid-air
        // increment below.
        maxJumps = playerInf.maxJumps;
        airTime = playerInf.airTime;

        // On the ground, letting go of focus releases the rotation lock set by an air dash.
        if (playerInf.IsGrounded) {
            if (playerVis.slerpLock && focus == 0) {
                playerVis.slerpLock = false;
                playerVis.RotRefresh ();
            }

            // Crouching on the ground blocks jumping and also skips the jump-counter reset below.
            if (crouch != 0) {
                return;
            }

            if (Input.GetButtonDown ("Jump")) {
                ifJumpPressed = true;
            }

            playerInf.jumps = 0;

        } else {
            // Each mid-air press below maxJumps is an air dash that pushes forward along the
            // board. Because it also sets ifJumpPressed, HoverMove adds the upward jump impulse on
            // the next physics step.
            if (Input.GetButtonDown ("Jump") && currentJumps < maxJumps) {
                ifJumpPressed = true;
                playerInf.jumps += 1;
                playerRB.AddRelativeForce (new Vector3 (0f, 0f, 24500), ForceMode.Impulse);
                AudioManager.instance.Play ("hover_jumpdash");

                //Random Spin
                playerVis.slerpLock = true;
                playerVis.RandomRot ();
            }
        }
    }
    #endregion

    #region GroundGrind Params
    /// <summary>
    /// Condition for Ground Grinding
    /// Visual Effects
    /// and Exiting/enter grind action
    /// </summary>

    void GroundGrindParams () {

        if (crouch != 0) {
            playerInf.hovSwitch = false;
        }

        // Rails take priority: ground grinding is cancelled and nothing else in this method runs.
        if (playerInf.OnRail) {
            isGroundGrinding = false;
            return;
        }

        // Holding Crouch in the air once airTime passes 5 flips the model forward at 95.5 ×
        // airTime degrees per second, so the flip speeds up with time aloft. Past an airTime of 10
        // it scores Cyclone every frame.
        if (!playerInf.IsGrounded && Input.GetButton ("Crouch") && airTime > 5) {
            playerVis.slerpLock = true;

            if (airTime > 10) {
                ScoreManager.current.FormTrick ("Cyclone", 1, 0.05f);
            }

            if (!playerInf.OnRail) {
                playerModel.Rotate (95.5f * airTime * Time.deltaTime, 0f, 0f, Space.Self);
            } else {
                playerModel.Rotate (0, 2925.5f * Time.deltaTime, 0, Space.Self);
            }
        }

        // The grind cloud, animation and score run only while grounded above speed 3. Above speed
        // 500 it scores SoulSweep each frame, otherwise Soulgrind.
        if (isGroundGrinding) {
            if (playerInf.IsGrounded) {
                if (playerRB.velocity.magnitude > 3) {
                    hoverGrindCloud.Play ();
                    playerAnim.SetBool ("isGrinding", true);

                    if (playerRB.velocity.magnitude > 500) {
                        ScoreManager.current.FormTrick ("SoulSweep", 2, 0.02f);
                    } else {
                        ScoreManager.current.FormTrick ("Soulgrind", 1, 0.08f);
                    }

                } else {
                    hoverGrindCloud.Stop ();
                    playerAnim.SetBool ("isGrinding", false);
                }

            } else {
                hoverGrindCloud.Stop ();
                playerAnim.SetBool ("isGrinding", false);
            }

            playerRB.drag = 0.5f;

            // The grind ends below speed 3 or on leaving the ground. The start check below needs
            // speed above 3 while grounded, so a grind cannot restart in the same frame.
            if (playerRB.velocity.magnitude < 3f || !playerInf.IsGrounded) {
                isGroundGrinding = false;
            }
        } else {
            AudioManager.instance.Stop ("hover_groundGrind");
            playerRB.drag = charInf.HoverDrag;
        }

        // The crouch shape and grind start and stop are handled only when not drifting and holding
        // no charge.
        if (!isDrifting && DriftBoost == 0) {
            if (crouch != 0) {

                // Crouching shrinks the capsule from radius 3 and height 4.5 down to radius 0.78
                // and height 2. A grind starts if grounded and faster than 3.
                playerCollider.radius = 0.78f;
                playerCollider.height = 2;

                if (playerInf.IsGrounded && !isGroundGrinding) {


                    if (playerRB.velocity.magnitude > 3f) {
                        AudioManager.instance.Play ("hover_groundGrind");

                        playerVis.RotRefresh ();

                        isGroundGrinding = true;
                    }
                }
            } else {

                playerCollider.radius = 3f;
                playerCollider.height = 4.5f;

                playerRB.drag = charInf.HoverDrag;
                if (isGroundGrinding) {
                    playerAnim.SetBool ("isGrinding", false);
                    AudioManager.instance.Stop ("hover_groundGrind");
                    hoverGrindCloud.Stop ();


                    // Leaving a moving grind pops the board up by setting vertical velocity to
                    // 360, keeping horizontal speed.
                    if (playerRB.velocity.magnitude > 3) {
                        playerRB.velocity = new Vector3 (playerRB.velocity.x, 360, playerRB.velocity.z);
                        playerAnim.SetTrigger ("jump");
                    }
                }
                isGroundGrinding = false;
            }
        }
    }
    #endregion

    #region Effects
    /// <summary>
    /// Handle all effects out side of event triggers
    ///
    ///impact kick -> when a player quickly veering left or right, kick particle effect will apear in trajectory of player's travel
    ///             -> In this region, any boolean that determines met conditions is checked.
    ///
    /// </summary>
    private void HoverEffects () {
        // In the air the kick stops and the drift spark keeps its last state, because the checks
        // below are skipped.
        if (!playerInf.IsGrounded) {
            impactKick.Stop ();
            return;
        }

        #region Driftspark
        // Sparks show from half the maximum charge, for example 50 when DriftBoostMax is 100.
        if (DriftBoost >= charInf.DriftBoostMax * 0.5f) {
            driftSpark.Play ();
        } else {
            driftSpark.Stop ();
        }
        #endregion

        // These module structs write through to the particle system, so setting loop and
        // startRotation on them changes impactKick.
        ParticleSystem.MainModule main = impactKick.main;
        ParticleSystem.EmissionModule emission = impactKick.emission;

        #region Impact Kick
        if (!playerInf.isSpinning) {
            main.loop = false;
            // Without spin, each strafe press plays one non-looping kick. Its rotation sign
            // mirrors the strafe, with negative horiz getting the positive angle.
            if (horiz != 0 && !impactKicked) {
                AudioManager.instance.Play ("hover_strafe");

                impactKick.Play ();
                impactKicked = true;
                if (horiz < 0) {
                    main.startRotation = 0.4263323f;
                }

                if (horiz > 0) {
                    main.startRotation = -0.4263323f;
                }
            }

            if (horiz == 0) {
                impactKicked = false;
            }
        }

        // While spinning above speed 100 with no kick playing, the kick loops unrotated while a
        // strafe is held. Once it is playing this block does nothing, so it ends on leaving the
        // ground, on ResetHov, or when spin ends and looping is turned off.
        if (playerInf.isSpinning) {
            if (playerRB.velocity.magnitude > 100 && !impactKick.isPlaying) {

                main.loop = true;
                if (horiz != 0) {

                    impactKick.Play ();
                    main.startRotation = 0f;
                } else {

                    impactKick.Stop ();
                }
            }
        }
        #endregion
    }
    #endregion


    #region Hover Move
    /// <summary>
    /// Special related to the hoverboard
    ///
    /// Fixed update needed to process physics
    /// </summary>
    private void FixedUpdate () {
        if (Time.timeScale <= 0) {
            return;
        }

        // HoverMove runs before HoverDrift, so thrust sees the drift flags as the previous step
        // left them.
        HoverMove ();
        HoverDrift ();
    }

    /// <summary>
    /// This function handles all hover movement mechanics
    /// and called in fixed update
    /// </summary>
    private void HoverMove () {


        #region Rotation

        // The body turns to the camera yaw on input, on a rail, or while a grind is still moving.
        // The model follows only on the ground, and spinning leaves both alone so the drift spin
        // is not overwritten.
        if (horiz != 0 || vert != 0 || playerInf.OnRail || (isGroundGrinding && playerRB.velocity.magnitude > 1)) {

            if (!playerInf.isSpinning) {
                transform.rotation = Quaternion.Euler (0, camInf.rotY, 0);

                if (playerInf.IsGrounded) {
                    playerModel.transform.rotation = Quaternion.Euler (0, camInf.rotY, 0);
                }
            }
        }
        #endregion

        // Crouching on the ground stops thrust, the accel update and the jump impulse. A pending
        // ifJumpPressed waits until crouch is released.
        if (crouch != 0 && playerInf.IsGrounded) {
            return;
        }

        //Forward / Backward Movement
        if (vert != 0) {
            playerRB.AddRelativeForce (new Vector3 (0f, 0f, accel * vert), ForceMode.Acceleration);
        }

        //strafe right/left movement
        if (horiz != 0 && !playerInf.OnRail) {

            // Diagonal input damps velocity every physics step, by about 0.2% on a joypad and 2.2%
            // otherwise.
            if (horiz != 0 && vert != 0) {
                if (GameManager.instance.UsingJoyPad) {
                    playerRB.velocity *= 0.99807100f;
                } else {
                    playerRB.velocity *= 0.97807100f;
                }
            }

            // During a drift, strafing also spins the body about its up axis.
            if (isDrifting) {
                playerRB.AddTorque (transform.up * horiz, ForceMode.VelocityChange);
            }
            playerRB.AddRelativeForce (new Vector3 (accel * horiz, 0f, 0f), ForceMode.Acceleration);
        }


        // The decay below can leave accel slightly negative for one step; this floors it at the
        // start of the next step.
        if (accel < 0) {
            accel = 0;
        }

        // With AccelerationRate 2 and MaxSpeed 100, accel 99 rises to 101 and is clamped to 100.
        // Without input it falls by 2 each step.
        if (accel > 0 && vert == 0 && horiz == 0) {
            accel -= charInf.AccelerationRate;
        } else if (accel < charInf.MaxSpeed) {
            accel += charInf.AccelerationRate;
        }

        if (accel > charInf.MaxSpeed) {
            accel = charInf.MaxSpeed;
        }

        // A body at rest restarts from 1, so the next input gets some thrust.
        if (playerRB.velocity.magnitude == 0) {
            accel = 1;
        }

        if (ifJumpPressed) {
            ObjectPool.PlaySound (charInf.jumpSFX[Random.Range (0, charInf.jumpSFX.Length)], .5f);
            playerRB.AddRelativeForce (new Vector3 (0f, charInf.HovJumpStrength * 200f, 0f), ForceMode.Impulse);
            ifJumpPressed = false;
        }
    }
    #endregion

    #region Drifting
    /// <summary>
    /// Parameters for drifting on the ground
    /// </summary>
    void HoverDrift () {
        // Above speed 80, holding Jump and a strafe on the ground starts another DriftPrep on each
        // physics step. Once drifting, or at 80 or slower, pending DriftPrep coroutines are
        // stopped.
        if (!isDrifting && playerRB.velocity.magnitude > 80) {
            if (Jump != 0 && horiz != 0 && playerInf.IsGrounded) {
                StartCoroutine ("DriftPrep");
            }

        } else {
            StopCoroutine ("DriftPrep");
        }

        if (DriftBoost >= charInf.DriftBoostMax * 0.6f) {

            if (!DriftSpinSFX)
                AudioManager.instance.Play ("hover_driftspin");

            DriftSpinSFX = true;
        }

        if (DriftBoost < charInf.DriftBoostMax * 0.6f) {
            DriftSpinSFX = false;
            AudioManager.instance.Stop ("hover_driftspin");
        }

        if (playerInf.isSpinning) {
            // Base turns 35.5 × DriftBoost × deltaTime × horiz degrees per step. For example, a
            // charge of 40 with a 0.02 s step and full right strafe turns 28.4 degrees. Without
            // strafe the factor is 1.
            float spinTime = DriftBoost * Time.deltaTime;

            if (horiz != 0) {
                spinTime *= horiz;
            }

            Base.transform.Rotate (0f, 35.5f * spinTime, 0f, Space.Self);

            if (DriftBoost > 15) {
                playerAnim.SetBool ("isSpinning", true);
            } else {
                playerAnim.SetBool ("isSpinning", false);
            }
        } else {
            DriftSpinSFX = false;
            AudioManager.instance.Stop ("hover_driftspin");
        }

        // Each drifting step, the charge first decays by 0.5 and then gains DriftBoostRate if Jump
        // and a strafe are held on the ground above speed 80. While held, the net gain is
        // DriftBoostRate minus 0.5.
        if (isDrifting) {
            playerRB.angularDrag = charInf.DriftTurnDrag;

            if (DriftBoost > 0) {
                DriftBoost -= 0.5f;
            }

            // Gain stops at the maximum, so the charge can overshoot DriftBoostMax by at most one
            // DriftBoostRate.
            if (horiz != 0 && Jump != 0 && playerInf.IsGrounded && DriftBoost < charInf.DriftBoostMax) {

                if (playerRB.velocity.magnitude > 80) {
                    DriftBoost += charInf.DriftBoostRate;
                }
            }

            // The drift ends when the charge runs out. If the charge is 0 when drifting starts,
            // the drift survives only if the gain above applied in that same step.
            if (DriftBoost <= 0) {
                playerVis.RotRefresh ();
                playerRB.angularDrag = charInf.HoverTurnDrag;
                playerInf.isSpinning = false;
                isDrifting = false;
            }
        }

    }
    #endregion

    #region Drift Prep
    /// <summary>
    /// Waits TimeBeforeDrift, then enters drift and spin. HoverDrift stops it if the player drifts
    /// or slows to 80 or below first.
    /// </summary>
    IEnumerator DriftPrep () {
        yield return new WaitForSeconds (charInf.TimeBeforeDrift);
        playerVis.RotRefresh ();
        isDrifting = true;
        playerInf.isSpinning = true;
    }
    #endregion


    /// <summary>
    /// Contact damage while drifting at half charge or more. Each hit deals 5 to 14, costs 15
    /// charge and comes at least 0.08 s after the last. With DriftBoostMax 100, a charge of 60 hits
    /// once and drops to 45, which is below the threshold.
    /// </summary>
    private void OnCollisionStay (Collision collision) {
        if (collision.gameObject.CompareTag ("target")) {
            Target target = collision.gameObject.GetComponentInParent<Target> ();

            if (isDrifting && DriftBoost >= charInf.DriftBoostMax / 2) {
                if (Time.time > nextDamage) {
                    nextDamage = Time.time + 0.08f;
                    target.RecieveDamage (Random.Range (5, 15), true);
                    DriftBoost -= 15f;
                }
            }
        }
    }

}
