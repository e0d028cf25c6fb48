/*
 * Drives on-foot movement. Update reads input and character stats into fields, flags a grounded
 * jump and runs climbing every frame; FixedUpdate runs walking, sprinting and the jump when no
 * action is active. currentAction selects the mode: climbing moves the transform directly on a
 * kinematic rigidbody, and ResetClimb returns to physics. FixedUpdate consumes the jump flag set
 * in Update and starts JumpAccel, which extends the jump while the button is held. currentStamina
 * works as a sprint build-up: it counts up while sprinting, and the extra sprint impulses apply
 * only until it reaches maxStamina.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// Handles on-foot movement: walking, sprinting, jumping and climbing
/// </summary>
public class PlayerMovement : MonoBehaviour {
    public enum OnFootAction {
        none,
        climbing,
        swimming
    }

    #region Current Action
    [Header("Current Action")]
    public OnFootAction currentAction;
    #endregion

    #region Reference
    [Header("Player Information")]
    Player playerInf;

    [HideInInspector]
    public Animator playerAnim;
    [HideInInspector]
    public CharacterInfo charInf;
    [HideInInspector]
    public PlayerVisual playerVis;
    [HideInInspector]
    public Transform playerModel;
    Rigidbody playerRB;

    [Header("Camera")]
    CameraFollowTELRILIN camInf;
    #endregion

    #region Inputs
    [Header("Inputs")]
    public bool ifJumpPressed;
    float horiz, vert, sprint, focus, jump;
    #endregion

    #region Gravity
    [Header("Gravity")]
    float jumpVelocity;
    #endregion


    #region Movement Params
    /// <summary>
    /// Stays true until the first upward climb input makes the body kinematic. ResetClimb sets it
    /// back after 0.5 s.
    /// </summary>
    bool climbInit = true;

    /// <summary>
    /// Scales the sideways force of a sprint strafe jump; zero disables that force.
    /// </summary>
    public int strafeJumpInput;
    public float runSpeed;
    public float currentStamina;
    float maxStamina;

    public bool isSprinting;

    public float climbSpeed;
    public float horizClimbSpeed;
    #endregion

    #region Jump Params
    /// <summary>
    /// Iterations left in JumpAccel.
    /// </summary>
    int currentJumpAccelTime;
    #endregion

    // Start is called before the first frame update
    void Start () {
        playerInf = GetComponent<Player> ();

        playerRB = playerInf.playerRB;

        camInf = CameraFollowTELRILIN.current;
    }

    private void Update () {
        if (Time.timeScale == 0) {
            return;
        }

        // Stats are re-read every frame, so changes to charInf apply at once. isSprinting mirrors
        // whether the sprint input is non-zero.
        void SetParams () {
            runSpeed = charInf.RunSpeed;
            jumpVelocity = charInf.jumpHold;
            maxStamina = charInf.sprintStamina;

            GameManager gm = GameManager.instance;
            //Movement
            horiz = gm.horiz;
            vert = gm.vert;
            sprint = gm.sprint;
            jump = gm.jump;
            focus = gm.focus;
            //Sprinting Logic
            if (sprint != 0) {
                isSprinting = true;
            }

            if (sprint == 0) {
                isSprinting = false;
            }
        }
        SetParams ();

        if (Input.GetButtonDown ("Jump") && playerInf.IsGrounded) {
            ifJumpPressed = true;
        }

        // Climbing runs here every frame and moves the transform by Time.deltaTime; FixedUpdate
        // does nothing for it.
        switch (currentAction) {
            case OnFootAction.climbing:
                PlayerClimb ();
                playerInf.inAction = true;
                break;
        }
    }

    /// <summary>
    /// Called in fixed Update
    /// this is so it makes adjusting physics easier
    /// if no current action is active then perform on foot movement
    /// </summary>
    private void FixedUpdate () {
        // Only the none action moves the player by forces and clears inAction. Swimming does
        // nothing.
        switch (currentAction) {
            case OnFootAction.none:
                PlayerMove ();
                playerInf.inAction = false;
                break;

            case OnFootAction.climbing:
                //MOVED TO UPDATE FUNCTION

                break;

            case OnFootAction.swimming:
                break;
        }
    }

    /// <summary>
    /// Functions for player walking / Running
    /// </summary>
    public void PlayerMove () {
        // The root keeps its pitch and roll and takes only the camera yaw, while the model gets
        // pure yaw.
        if (horiz != 0 || vert != 0) {
            transform.rotation = Quaternion.Euler (transform.eulerAngles.x, camInf.rotY, transform.eulerAngles.z);
            playerModel.transform.rotation = Quaternion.Euler (0, camInf.rotY, 0);
        }

        if (horiz != 0 && vert != 0) {
            if (GameManager.instance.UsingJoyPad) {
                playerRB.velocity *= 0.99807100f;
            } else {
                playerRB.velocity *= 0.97807100f;
            }
        }

        //Horizontal movements
        if (horiz != 0) {
            // Impulses favour forward movement: strafe uses 3.8, forward 4 and backward 3.2 times
            // runSpeed times the input.
            playerRB.AddRelativeForce (new Vector3 ((runSpeed * horiz) * 3.8f, 0f, 0f), ForceMode.Impulse);
        }

        //Vertical movements
        if (vert != 0) {
            if (vert > 0) {
                playerRB.AddRelativeForce (new Vector3 (0f, 0f, (runSpeed * vert) * 4f), ForceMode.Impulse);
            }

            if (vert < 0) {
                playerRB.AddRelativeForce (new Vector3 (0f, 0f, (runSpeed * vert) * 3.2f), ForceMode.Impulse);
            }
        }

        PlayerSprint ();

        #region Player Sprint
        void PlayerSprint () {
            ParticleSystem sweatCloud = playerInf.playerFX.sprintSweat;

            // Flipping the sign keeps sprint zero or non-zero, which is all JumpAccel checks.
            // SetParams overwrites it next frame.
            sprint = -sprint;

            // Sweat stops when sprinting ends or the build-up is under 60%.
            if ((!isSprinting && sweatCloud.isPlaying) || (currentStamina < maxStamina * 0.6f && sweatCloud.isPlaying)) {
                sweatCloud.Stop ();
            }

            // Landing after time in the air releases the rotation lock.
            if (playerInf.IsGrounded && playerInf.airTime > 0f) {
                playerVis.slerpLock = false;
                playerVis.RotRefresh ();
            }

            // Sprinting faster than 3 raises currentStamina by 1 per physics step and adds sprint
            // impulses only while it is below maxStamina. At the maximum, the sweat cloud starts,
            // animation speed returns to 1 and the extras stop. With maxStamina 100, a boost from
            // zero lasts 100 steps.
            if (isSprinting) {
                if (playerRB.velocity.magnitude > 3f) {

                    if (currentStamina >= maxStamina && !sweatCloud.isPlaying) {
                        playerAnim.speed = 1f;
                        sweatCloud.Play ();
                    }

                    if (currentStamina < maxStamina) {
                        currentStamina += 1;

                        if (playerAnim.speed < 1.3f) {
                            playerAnim.speed += 0.02f;
                        }

                        // Any vertical input not above zero, including none, takes the backward
                        // branch. The 82000 jump push applies only while the build-up is under
                        // 60%.
                        if (vert > 0) {
                            playerRB.AddRelativeForce (0f, 0f, charInf.RunSpeed * 2.08f, ForceMode.Impulse);
                            if (ifJumpPressed && currentStamina < maxStamina * 0.6f) {
                                playerRB.AddRelativeForce (0f, 0f, 82000, ForceMode.Impulse);
                            }
                        } else {
                            playerRB.AddRelativeForce (0f, 0f, charInf.RunSpeed * -1.28f, ForceMode.Impulse);
                            if (ifJumpPressed) {
                                playerRB.AddRelativeForce (0f, 0f, -32000, ForceMode.Impulse);
                            }
                        }

                        if (horiz != 0) {
                            playerRB.AddRelativeForce (new Vector3 (charInf.RunSpeed * horiz * 3.08f, 0f, 0f), ForceMode.Impulse);
                            if (ifJumpPressed) {

                                // A strafe jump adds sideways acceleration scaled by
                                // strafeJumpInput and sets the vertical speed to the foot jump
                                // strength.
                                playerRB.AddRelativeForce (new Vector3 (9000 * strafeJumpInput * horiz, 0f, 0f), ForceMode.Acceleration);
                                playerRB.velocity = new Vector3 (playerRB.velocity.x, charInf.ftJumpStrength, playerRB.velocity.z);
                            }
                        }
                    }
                } else {
                    // When slow or not sprinting, the build-up drains by 1 per step down to zero.
                    if (currentStamina > 0f) {
                        playerAnim.speed = 1f;
                        currentStamina -= 1;
                    }
                }

            } else {
                if (currentStamina > 0f) {
                    playerAnim.speed = 1f;
                    currentStamina -= 1;
                }

            }
        }
        #endregion

        #region Jump
        if (ifJumpPressed) {
            ObjectPool.PlaySound (charInf.jumpSFX[Random.Range (0, charInf.jumpSFX.Length)], .4f);
            // The jump sets vertical speed directly and keeps horizontal speed. JumpAccel then
            // extends it while Jump is held.
            playerRB.velocity = new Vector3 (playerRB.velocity.x, charInf.ftJumpStrength, playerRB.velocity.z);

            StartCoroutine ("JumpAccel");
            ifJumpPressed = false;
        }
        #endregion
    }

    #region Climbing Setup
    /// <summary>
    /// Pressing Jump detaches with a backward push. The first upward input makes the body
    /// kinematic, so gravity and forces stop acting during the climb.
    /// </summary>
    public void PlayerClimb () {
        if (Input.GetButtonDown ("Jump")) {
            StartCoroutine ("ResetClimb", true);
        }

        if (climbInit && vert > 0f) {
            playerRB.isKinematic = true;
            playerInf.playerVis.RotRefresh ();
            playerInf.playerVis.slerpLock = false;

            AudioManager.instance.Play ("climbInit");
            climbInit = false;
        }

        if (vert > 0f) {
            Vector3 moveDirc = new Vector3 (0f, climbSpeed * vert, 0f);
            // Climbing up moves at climbSpeed and down at twice that, both added to localPosition
            // in parent space. Sideways moves use Translate in the object's own space.
            transform.localPosition += moveDirc * Time.deltaTime;
        }

        if (vert < 0f) {
            Vector3 moveDirc = new Vector3 (0f, climbSpeed * vert, 0f);
            transform.localPosition += moveDirc * Time.deltaTime * 2;
        }

        if (horiz < 0f) {
            transform.Translate (Vector3.left * Time.deltaTime * horizClimbSpeed, Space.Self);
        }

        if (horiz > 0f) {
            transform.Translate (Vector3.right * Time.deltaTime * horizClimbSpeed, Space.Self);
        }

    }
    #endregion

    #region Resetting Climbing
    /// <summary>
    /// The body becomes non-kinematic before the forces are applied, because a kinematic body
    /// ignores forces. jumpOff pushes up and back, otherwise straight up. climbInit is restored
    /// only after 0.5 s.
    /// </summary>
    IEnumerator ResetClimb (bool jumpOff) {
        playerRB.isKinematic = false;
        currentAction = OnFootAction.none;

        if (jumpOff) {
            playerRB.AddRelativeForce (0f, 1150, -5500, ForceMode.Acceleration);
        } else {
            playerRB.AddRelativeForce (0f, 8000, 0, ForceMode.Acceleration);
        }

        playerInf.playerVis.playerAnim.SetBool ("isClimbing", false);
        yield return new WaitForSeconds (.5f);
        climbInit = true;
    }
    #endregion

    #region Jump Force Increase
    /// <summary>
    /// Runs up to 35 iterations of at least 0.01 s each. While airborne, rising, holding Jump and
    /// not sprinting, it adds upward speed, because Physics.gravity.y is negative. For example,
    /// gravity −9.81, jumpVelocity 2 and a 0.016 s frame add about 0.31 per iteration.
    /// </summary>
    IEnumerator JumpAccel () {
        currentJumpAccelTime = 35;
        while (currentJumpAccelTime > 0) {
            yield return new WaitForSeconds (.01f);
            if (!playerInf.IsGrounded) {
                if (playerRB.velocity.y > 0 && Input.GetButton ("Jump") && sprint == 0) {
                    playerRB.velocity -= Vector3.up * Physics.gravity.y * jumpVelocity * Time.deltaTime;
                }
            } else {
                // Touching the ground stops every coroutine on this component, including a running
                // ResetClimb.
                StopAllCoroutines ();
            }
            currentJumpAccelTime -= 1;
        }
    }
    #endregion

    private void OnDisable () {
        // Disabling resets to on-foot, so the component resumes normal movement when re-enabled.
        currentAction = OnFootAction.none;
    }
}
