/*
 * Drives a third-person camera rig. Update reads mouse or joystick input into pitch (rotX) and yaw
 * (rotY), and runs aim-zoom focus mode and the hoverboard lean. LateUpdate applies that rotation,
 * or an automatic orbit when loopAroundPlayer is set, and then eases the rig toward its follow
 * object. State is shared with CameraCollision: focusDistance is written into its maxDistance, and
 * its isColliding flag decides the focused offset. Start needs Player.current and
 * CharacterUI.current to be assigned already.
 */
using UnityEngine;

/// <summary>
/// Script attached to the camera component, responsible for overall camera movement.
/// </summary>
public class CameraFollowTELRILIN : MonoBehaviour
{
    public static CameraFollowTELRILIN current;

    public bool isFreecam;
    [Header("Camera Follow - References")]
    public GameObject CameraFollowObj;

    public Camera CameraObj;
    public Camera fxCam;

    [Header("Player Info")]
    private Player playerInf;
    private PlayerVisual playerVis;
    private Weapon playerWep;
    private Rigidbody playerRB;

    [Header("UI")]
    private CharacterUI charUI;

    [Header("Camera Follow - Input Settings")]
    public float CameraMoveSpeed = 120f;

    public float clampAngle = 80f;
    public float inputSensitivity = 150f;
    public float normalDistance = 15f;
    public float focusDistance = 25f;
    public bool reticleEnabled = true;

    [Header("Camera - Focus Mode References")]
    public bool isFocused;
    /// <summary>
    /// The CameraCollision on CameraObj. CameraRotation overwrites its maxDistance every frame, so
    /// the value set on that component in the inspector has no lasting effect.
    /// </summary>
    private CameraCollision camFocus;
    public GameObject UI_TargetReticle;
    private Animator ReticleAnim;
    private Renderer ReticleRend;

    [Header("Camera Follow - Tracking")]
    public float rotY;
    public float rotX;
    private Quaternion localRotation;
    public bool loopAroundPlayer;
    private float step;
    private float horiz;
    private float vert;
    /// <summary>
    /// Mouse camera movements.
    /// </summary>
    private float mouseX;
    private float mouseY;
    /// <summary>
    /// Joystick camera movements.
    /// </summary>
    private float JoyX;
    private float JoyY;
    /// <summary>
    /// Final axes input for camera movement.
    /// </summary>
    private float finalInputX;
    private float finalInputZ;

    [Header("Camera Distances - UnFocused")]
    public Vector3 unfocusedDistance;//Dynamically lerps to the position of it's camera follow target.

    [Header("Camera Distances - Focused")]
    public Vector3 focusedDistance;//Dynamically lerps to the position of it's camera follow target.

    /// <summary>
    /// Roll in degrees applied to CameraObj's local z axis. HoverBoardCam moves it toward ±6.5, or
    /// ±20 while drifting.
    /// </summary>
    public float camCounter = 0;//Applied as local angle offset to emulate a realistic lean on the hoverboard.

    public bool isHoverboard;

    public bool isDrifting;
    [Header("Hoverboard Camera Attributes")]

    public float PerspCamCounter = 60f;//This will affect player zoom via the focus momentum.

    [Header("Dialog Settings")]
    public bool isDialog;

    private void Awake()
    {
        current = this;

        camFocus = CameraObj.GetComponent<CameraCollision>();

        Cursor.lockState = CursorLockMode.Locked;
        Cursor.visible = false;

        // Starting from the rig's placed rotation keeps the first frame from snapping to zero
        // pitch and yaw.
        Vector3 angles = transform.localRotation.eulerAngles;
        rotY = angles.y;
        rotX = angles.x;
    }

    private void Start()
    {
        playerInf = Player.current;
        playerRB = playerInf.playerRB;
        playerVis = playerInf.playerVis;
        playerWep = playerInf.playerWep;
        charUI = CharacterUI.current;

        if (UI_TargetReticle)
        {
            ReticleAnim = UI_TargetReticle.GetComponent<Animator>();
            ReticleRend = UI_TargetReticle.GetComponent<Renderer>();
        }
        
    }

    private void Update()
    {
        // Update stops here while paused, but Unity still calls LateUpdate, which keeps applying
        // the last rotation and step.
        if(Time.timeScale == 0)//If game is paused, lock camera.
        {
            isFocused = false;
            return;
        }


        if (isHoverboard)
        {
            // HoverBoardCam reads horiz before it is read again below, so it uses the previous
            // frame's steering value.
            HoverBoardCam();
        }


        localRotation = Quaternion.Euler(rotX, rotY, 0);

        // The roll goes on the child camera only, so the rig's pitch and yaw stay as they are.
        CameraObj.transform.localRotation = Quaternion.Euler(new Vector3(0, 0, camCounter));//Anti-motion sickness effect for the camera


        // This is the lerp fraction for CameraFollow. At 60 fps with CameraMoveSpeed 650 it is
        // about 10.8, and Vector3.Lerp clamps that to 1, so the rig lands on the follow target.
        step = CameraMoveSpeed * Time.deltaTime;

        if (!loopAroundPlayer)
        {
            FocusMode();

            if (!GameManager.instance.UsingJoyPad)
            {
                horiz = Input.GetAxis("Horizontal");
                vert = Input.GetAxis("Vertical");
                mouseX = Input.GetAxisRaw("Mouse X");
                mouseY = Input.GetAxisRaw("Mouse Y");


                finalInputX = mouseX;
                finalInputZ = mouseY;

                rotX += finalInputZ * inputSensitivity * Time.deltaTime;
                rotY += finalInputX * inputSensitivity * Time.deltaTime;

                // The mouse path allows pitch from -80 up to 100 with the default clampAngle of
                // 80, while the joystick path below stops at ±80.
                rotX = Mathf.Clamp(rotX, -clampAngle, clampAngle + 20);
            }

            else
            {
                horiz = Input.GetAxis("Joy_LStick Horizontal");
                vert = Input.GetAxis("Joy_LStick Vertical");
                JoyX = Input.GetAxis("Joy_RStick Horizontal");
                JoyY = Input.GetAxis("Joy_RStick Vertical");

                finalInputX = JoyX;
                finalInputZ = JoyY;

                rotX += finalInputZ * inputSensitivity * Time.deltaTime;
                rotY += finalInputX * inputSensitivity * Time.deltaTime;

                rotX = Mathf.Clamp(rotX, -clampAngle, clampAngle);
            }
        }

        if (Input.GetKey(KeyCode.U))//test cam shake
        {
            CameraObj.GetComponent<ObjectShake>().Shake(0.2f, 1.55f);
        }

    }

    private void LateUpdate()
    {
        
        // Both branches fall through to CameraFollow, so position tracking continues during the
        // orbit.
        if(!loopAroundPlayer)
        {
            CameraRotation();
        }

        else
        {
            CameraLoop();
        }

        
        CameraFollow();
    }

    /// <summary>
    /// Forces focus and the reticle off and holds pitch at 3. Yaw grows by a fixed amount per
    /// frame, so at 60 fps the orbit turns 12 degrees per second while alive and 60 while dead.
    /// </summary>
    private void CameraLoop()
    {
        if (UI_TargetReticle) { UI_TargetReticle.SetActive(false); }
        isFreecam = false;
        isFocused = false;
        transform.localRotation = localRotation;
        rotX = 3;
        if (!playerInf.isDead)
        {
            rotY += 0.2f;
        }
        else
        {
            rotY += 1.0f;
        }
    }

    //Rotates camera focus by axes
    private void CameraRotation()
    {
        // During dialog rotX and rotY still take input in Update, so the rig jumps to the
        // accumulated angles once isDialog clears.
        if (!isDialog)
        {
            transform.localRotation = localRotation;
        }

        // With the default of 25, the collision linecast reaches 25 units from the camera's
        // parent.
        camFocus.maxDistance = focusDistance;
        fxCam.fieldOfView = Camera.main.fieldOfView;//Cameras should always be synced
    }

    private void CameraFollow()
    {
        /// <summary>
        /// This all should be contained in LateUpdate() as it follows for late changes in axes tracking.
        /// </summary>
        Transform followObj = CameraFollowObj.transform;

        
        transform.localPosition = Vector3.Lerp(transform.localPosition, followObj.position, step);

        // Focused with pitch below -25, the focused offset is used only while CameraCollision
        // reports a hit; without a hit the previous offset stays. Focused at a pitch of -25 or
        // above falls through to the hoverboard or normal branch.
        if (isFocused && rotX < -25)
        {
            if (CameraCollision.current.isColliding)
            {
                Vector3 focusPos = focusedDistance;
                CameraFollowObj.transform.localPosition = focusPos;
            }
        }
        else if (isHoverboard)
        {
            // Hoverboard mode keeps the unfocused offset but raises it 3 units.
            Vector3 hoverPos = new Vector3(unfocusedDistance.x, unfocusedDistance.y + 3f, unfocusedDistance.z);
            CameraFollowObj.transform.localPosition = hoverPos;
        }
        else
        {
            Vector3 normalPos = unfocusedDistance;
            // The normal branch resets CameraMoveSpeed to 650 every time it runs, replacing the
            // inspector value.
            CameraMoveSpeed = 650f;
            CameraFollowObj.transform.localPosition = normalPos;
        }
        

        if (playerInf.isDead)
        {
            // FocusMode sets the field of view earlier in the same frame, so this value is what
            // renders while the player is dead.
            CameraObj.fieldOfView = 60f;
        }
    }

    //Handles Focuse Mode FOV, similar to Left 4 Dead
    private void FocusMode()
    {
        // While the player is in an action, focus state, reticle and field of view keep their last
        // values.
        if (playerInf.inAction) { return; }

        float input = Input.GetAxis("Fire2");
        if (!isDialog)
        {
            // Focus can't be entered during dialog, but releasing the button below still leaves
            // it.
            if (Input.GetButtonDown("Fire2"))
            {
                AudioManager.instance.Play("focus_on");
            }
            if (Input.GetButton("Fire2"))
            {
                isFocused = true;
                // FocusMode itself never deactivates this object; CameraLoop does. Out of focus,
                // the reticle is hidden through its Renderer and Animator below.
                if (UI_TargetReticle) { UI_TargetReticle.SetActive(true); }
            }
        }

        if (Input.GetButtonUp("Fire2") && isFocused)
        {
            AudioManager.instance.Play("focus_off");
            isFocused = false;
        }

        if (isFocused)
        {
            if (reticleEnabled && ReticleRend)
            {
                ReticleRend.enabled = true;
            }
            if (ReticleAnim) { ReticleAnim.SetBool("enabled", true); }
        }
        else
        {
            if (reticleEnabled && ReticleRend)
            {
                ReticleRend.enabled = false;
            }
            if (ReticleAnim) { ReticleAnim.SetBool("enabled", false); }
        }


        // The field of view takes the counter value from before this frame's easing step.
        CameraObj.fieldOfView = PerspCamCounter;


        // A povZoom of 0 or less makes the aim button fall into the branch that eases back to 60.
        float perspZoomFactor = playerWep.weapons[playerWep.currentWeapon].weaponInf.povZoom;

        if (Input.GetButton("Fire2") && perspZoomFactor > 0)
        {
            if (CameraObj.fieldOfView > perspZoomFactor)
            {
                // Each frame closes 10% of the gap. From 60 toward a povZoom of 40 that gives 58,
                // then 56.2, and so on, so the speed depends on frame rate.
                PerspCamCounter += (perspZoomFactor - PerspCamCounter) * 0.1f;
            }
            if (CameraObj.fieldOfView < 0)
            {
                PerspCamCounter -= PerspCamCounter * 0.1f;
            }
        }
        else
        {
            //screenside normalizer
            PerspCamCounter += (60f - PerspCamCounter) * 0.1f;
        }
    }

    /// <summary>
    /// Lean applies only with steering input and speed above 5.5. Each frame moves camCounter
    /// toward ±6.5 (±20 while drifting) by at most 0.5, or 0.2 when drifting or when already past
    /// 6.5.
    /// </summary>
    private void HoverBoardCam()
    {
        if (horiz != 0)
        {
            if (playerRB.velocity.magnitude > 5.5f)
            {
                float rotLevel = 6.5f;
                float driftLevel = 20f;

                if (isDrifting)
                {
                    camCounter += Mathf.Clamp((Mathf.Sign(horiz) * driftLevel - camCounter), -0.2f, 0.2f);
                }
                else
                {
                    
                    // When coming back from a drift lean of 20, 6.5 - 20 = -13.5 clamps to -0.2,
                    // so the roll returns slowly: 19.8, 19.6, and so on.
                    if (Mathf.Abs(camCounter) > Mathf.Abs(rotLevel))
                    {
                        camCounter += Mathf.Clamp((Mathf.Sign(horiz) * rotLevel - camCounter), -0.2f, 0.2f);
                        return;
                    }
                    camCounter += Mathf.Clamp((Mathf.Sign(horiz) * rotLevel - camCounter), -0.5f, 0.5f);
                }
                return;
            }
        }

        // With no steering or at low speed, the roll loses 20% per frame: 10, then 8, then 6.4.
        camCounter += (0f - camCounter) * 0.2f;
        
    }

    public void RefreshAngle()
    {
        // Clears the lean at once instead of letting it decay.
        camCounter = 0;
    }
}
