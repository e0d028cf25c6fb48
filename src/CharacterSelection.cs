using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.SceneManagement;
using UnityEngine.EventSystems;

/// <summary>
/// Character select screen: waits before taking input, steps the selection with horizontal input,
/// then plays the pick and loads the stage.
/// </summary>
public class CharacterSelection : MonoBehaviour
{

    //Character Selection
    [HideInInspector] public bool charSelectActive = false;
    public float timeBeforeEnable = 2.8f;
    /// <summary>
    /// Index into charLogos, charStats, charAnim and charSelectedSFX; kept between 0 and
    /// maxCharacters inclusive.
    /// </summary>
    public int CurrentSelection = 1;
    /// <summary>
    /// Reset to true every frame that selection is active, so it only blocks a press arriving on
    /// the frame it is cleared.
    /// </summary>
    [HideInInspector] public bool m_hQueue = true;

    [Header("UI")]
    public GameObject charSelectCanvas;
    public GameObject leftSelectArrow;
    public GameObject rightSelectArrow;
    public Animator fadeAnim;
    public GameObject loadingLogo;
    public Image charLogo;
    public Animator charLogoAnim;

    //Stats Display
    public Image movementStatBar;
    public Image enduranceStatBar;
    public Image hoverskillStatBar;
    public Animator statAnim;

    public Animator camAnim;

    [Header("Audio")]
    public AudioClip[] charSelectedSFX;
    public AudioClip dontTellNate;

    [Header("Character Data")]
    [Tooltip("Note that it starts at 0...")]
    public int maxCharacters = 2;

    public Sprite[] charLogos; //The character logos
    public CharSelectStats[] charStats; //The character stats
    public Animator[] charAnim;

    /// <summary>
    /// Set once a character is chosen and never cleared, so SelectCharacter cannot start twice.
    /// </summary>
    bool m_lock = false;
    
    void Start() {

        m_hQueue = true;

        //Set time scale in case...
        Time.timeScale = 1;

        //Disable the character selection screen
        charSelectCanvas.SetActive(false);

        //Disable the loading logo
        loadingLogo.SetActive(false);


        // SetChar runs at once inside InitCanvas, so the stat bars are filled before the canvas is
        // shown.
        StartCoroutine(InitCanvas());

        //Set the fade animation
        fadeAnim.SetTrigger("OpenFade");

    }

    IEnumerator InitCanvas() {
        //Set initial settings
        SetChar();

        //Wait for a sec or two so you can pick a character to select
        yield return new WaitForSeconds(timeBeforeEnable);

        //Reenable the selection
        charSelectCanvas.SetActive(true);

        //Enable character selection, unless a pick was made after a skip
        charSelectActive = !m_lock;
    }

    void LateUpdate() {

        //If the player has pressed the action button
        if (charSelectActive) {

            //Take input
            CharSelectControl();

            // Input is read before this check, so a horizontal step and a confirm on the same
            // frame can both happen.
            if (Input.GetButtonDown("Jump") && m_hQueue && !m_lock) {

                //Start the character select corotuine
                StartCoroutine("SelectCharacter");

                //Disable all of the arrows
                rightSelectArrow.SetActive(false);
                leftSelectArrow.SetActive(false);
                charSelectActive = false;
                m_lock = true;
            }
        }
        else {
            // While a switch or a pick is in progress the arrows keep their current state.
            return;
        }

        //Reenable the arrows...
        if (CurrentSelection >= maxCharacters) {
            rightSelectArrow.SetActive(false);
        }
        else {
            rightSelectArrow.SetActive(true);
        }

        if (CurrentSelection <= 0) {
            leftSelectArrow.SetActive(false);
        }
        else {
            leftSelectArrow.SetActive(true);
        }

        m_hQueue = true;
    }

    /// <summary>
    /// One step per call: charSelectActive goes false until SwitchBuffer finishes, so a held
    /// direction repeats about every 0.8 seconds.
    /// </summary>
    void CharSelectControl() {

        //character screen input..

        float horiz = GameManager.instance.horiz;

        //If holding right or swipe right for pc / mobile
        if (horiz > 0 && CurrentSelection < maxCharacters) {
            CurrentSelection++;
            StartCoroutine("SwitchBuffer");
            charSelectActive = false;
        }

        //If holding left or swipe left for pc / mobile
        if (horiz < 0 && CurrentSelection > 0) {
            CurrentSelection--;
            StartCoroutine("SwitchBuffer");
            charSelectActive = false;
        }
    }

    IEnumerator SelectCharacter() {

        // Character 0 plays the alternate clip on 10 of 1000 rolls, 1%, and its normal clip
        // otherwise.
        if (CurrentSelection == 0) {
            if (Random.Range(0, 1000) < 10) {
                ObjectPool.PlaySound(this.dontTellNate);
            }
            else {
                ObjectPool.PlaySound(charSelectedSFX[CurrentSelection]);
            }
        }
        else {
            ObjectPool.PlaySound(charSelectedSFX[CurrentSelection]);
        }

        AudioManager.instance.Play("charSelect");

        charAnim[CurrentSelection].SetTrigger("charSelected");

        // Realtime waits, so the fade and load go on even if timeScale is changed.
        yield return new WaitForSecondsRealtime(2f);
        fadeAnim.SetTrigger("CloseFade");
        yield return new WaitForSecondsRealtime(1.5f);
        loadingLogo.SetActive(true);

        GameManager.instance.LoadStage();

    }

    /// <summary>
    /// The camera, stats and logo animations start at once; the sprite and bars change 0.8 seconds
    /// later so they swap mid-animation.
    /// </summary>
    IEnumerator SwitchBuffer() {

        camAnim.SetInteger("setChar", CurrentSelection);
        statAnim.SetTrigger("switchStats");
        charLogoAnim.SetTrigger("logoSwitch");

        AudioManager.instance.Play("charSelectSwitch");
        
        yield return new WaitForSeconds(0.8f);

        charLogo.sprite = charLogos[CurrentSelection];
        SetChar();

        // A pick made meanwhile keeps the selection closed.
        charSelectActive = !m_lock;
    }


    /// <summary>
    /// Also writes the selection to GameManager, so the stage load uses whatever was shown last.
    /// </summary>
    void SetChar() {

        //Set the stats
        movementStatBar.fillAmount = charStats[CurrentSelection].movementStat;
        enduranceStatBar.fillAmount = charStats[CurrentSelection].enduranceStat;
        hoverskillStatBar.fillAmount = charStats[CurrentSelection].hoverskillStat;

        //Returns the character to the one that has been chosen if asked
        GameManager.instance.selectedCharacter = CurrentSelection;

    }
}
