/*
 * Toggles the in-game pause menu with the Cancel button. Each press flips the local isPaused flag,
 * switches the animator state, cursor lock and time scale, and shows the control sheet for the
 * current input device. GameManager's isPaused is copied from the local flag at the top of each
 * frame, so the shared flag lags a toggle by one frame.
 */
using UnityEngine;

public class PauseMenu : MonoBehaviour
{
    [Header("Player Info")]
    private Player playerInf;
    private Weapon playerWep;

    [Header("UI Info")]
    public Transform PMenu;
    public Transform JoypadCtrlDisplay;
    public Transform KeyboardCtrlDisplay;
    Animator PauseAnim;

    CameraFollowTELRILIN camInf;

    bool isPaused;

    void Start()
    {
        // Player.current must already be set when this Start runs.
        playerInf = Player.current;
        playerWep = playerInf.GetComponent<Weapon>();
        PauseAnim = PMenu.GetComponent<Animator>();
        camInf = playerInf.camInf;
    }
    void Update()
    {
        // While the player is dead nothing below runs, so the menu can't be opened and
        // GameManager's pause flag keeps its last value.
        if (playerInf.isDead)
        {
            return;
        }

        if (isPaused)
        {
            GameManager.instance.isPaused = true;
        }
        else
        {
            GameManager.instance.isPaused = false;
        }

        if (Input.GetButtonDown("Cancel"))
        {
            AudioManager.instance.Play("playerspawn");

            if(!isPaused)
            {
                // The device is checked only when the menu opens, so switching input while paused
                // leaves the earlier sheet showing.
                if (GameManager.instance.UsingJoyPad)                       // Display Joypad
                {
                    KeyboardCtrlDisplay.gameObject.SetActive(false);
                    JoypadCtrlDisplay.gameObject.SetActive(true);
                }
                else                                                        // Display Keyboard
                {
                    KeyboardCtrlDisplay.gameObject.SetActive(true);
                    JoypadCtrlDisplay.gameObject.SetActive(false);
                }

                PauseAnim.SetBool("isPaused", true);                        // Bring up Pause Menu.
                Cursor.lockState = CursorLockMode.None;
                Cursor.visible = true;
                isPaused = true;
                // Scaled time stops while paused; unpausing sets the scale back to exactly 1, not
                // to any earlier value.
                Time.timeScale = 0f;
            }
            else
            {
                PauseAnim.SetBool("isPaused", false);                       // Bring down Pause Menu.          
                // Closing locks and hides the cursor again for gameplay.
                Cursor.lockState = CursorLockMode.Locked;
                Cursor.visible = false;
                isPaused = false;
                Time.timeScale = 1f;
            }
        }
    }


}
