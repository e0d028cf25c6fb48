/*
 * Keeps one persistent manager across scenes. Awake keeps the first instance, destroys later
 * copies and marks the one it keeps DontDestroyOnLoad. Start caps the frame rate, sorts the weapon
 * and character banks into locked and unlocked lists using saved PlayerPrefs, and switches to
 * joypad input if any joystick names are reported. Each frame it handles debug keys and copies
 * current axis values into public fields for other scripts to read. The public methods end a run,
 * reload the active scene, return to the main menu, or load the stage in setStage asynchronously;
 * isLoading blocks a second load while one runs.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.SceneManagement;


/// <summary>
/// The main game manager for Terra Firma 3D, this script handles input, saved unlocks and stage loading.
/// </summary>
public class GameManager : MonoBehaviour
{
    /* -- Properties -- */
    public static GameManager instance;
    public int selectedCharacter = 1;
    public int FallResetDistance = -10;

    [Header("Application Data")]
    public string dataPath;
    private string jsonString;

    [Header("Player Prefs")]
    /// <summary>Player save data!</summary>
    public CharacterPrefs charPrefs;

    [Header("Weapon Prefs")]
    /// <summary>Player save data!</summary>
    public WeaponPrefs weaponPrefs;

    [Header("Stage Prefs")]
    public int setStage;

    public bool gameSessionStarted;

    public int currentStageScore;

    [Header("Game Prefs")]
    public bool isPaused;

    [Header("Input Prefs")]

    public bool UsingJoyPad;
    /// <summary>
    /// These are refreshed every frame by InputParams. horiz, vert and sprint come from joypad or
    /// keyboard axes depending on UsingJoyPad.
    /// </summary>
    public float jump;
    public float crouch;
    public float horiz;
    public float vert;
    public float focus;
    public float sprint;

    /// <summary>
    /// Set only while LoadAsync runs, so repeated LoadStage calls start just one load.
    /// </summary>
    private bool isLoading;
    /* -- Methods -- */

    private void Awake()
    {
        // A duplicate found in a newly loaded scene destroys its own GameObject and returns before
        // DontDestroyOnLoad.
        if (instance == null) instance = this;
        else { Destroy(gameObject); return; }

        DontDestroyOnLoad(gameObject);
    }
    void Start()
    {
        Application.targetFrameRate = 60;

        InitWeaponPrefs();
        InitCharPrefs();
       
        // This is the only place UsingJoyPad is set from hardware; F1 in DebugCommands toggles it
        // afterwards.
        if(Input.GetJoystickNames().Length != 0)
        {
            UsingJoyPad = true;
        }
    }
    void Update()
    {
        DebugCommands();
        InputParams();
    }

    #region Custom Methods

    /// <summary>
    /// Used for testing
    /// </summary>
    private void DebugCommands()
    {
        if (Input.GetButtonDown("Submit"))
        {
            AudioManager.instance.Play("playerspawn");
            ResetStage();
        }
        if (Input.GetKeyDown(KeyCode.F2))
        {
            ResetApplication();
        }
        if (Input.GetKeyDown(KeyCode.F1))
        {
            if (!UsingJoyPad)
            {
                AudioManager.instance.Play("playerspawn");
                UsingJoyPad = true;
            }
            else
            {
                AudioManager.instance.Play("playerspawn");
                UsingJoyPad = false;
            }
        }
    }

    /// <summary>
    /// Initializes the saved weapons player pref
    /// </summary>
    void InitWeaponPrefs()
    {
        // Adds to the lists as they stand without clearing them. Unlocked weapons go straight in,
        // and locked ones wait for the saved-state check below.
        foreach (WeaponType w in weaponPrefs.WeaponsBank)
        {
            if (!w.startLocked) weaponPrefs.unlockedWeapons.Add(w);
            else weaponPrefs.lockedWeapons.Add(w);
        }
        foreach (WeaponType w in weaponPrefs.lockedWeapons)
        {
            // GetInt returns 0 for a missing key, so a new weapon gets 1 written, which leaves it
            // locked. Only a saved 2 unlocks a weapon that starts locked.
            if (PlayerPrefs.GetInt(w.WeaponName) == 0) PlayerPrefs.SetInt(w.WeaponName, 1);
            if (PlayerPrefs.GetInt(w.WeaponName) == 2) weaponPrefs.unlockedWeapons.Add(w);
        }
    }

    /// <summary>
    /// Initializes the saved characters player pref
    /// </summary>
    void InitCharPrefs()
    {
        foreach (CharacterInfo c in charPrefs.CharacterBank)
        {
            if (!c.startLocked) charPrefs.unlockedCharacters.Add(c);
            else charPrefs.lockedCharacters.Add(c);
        }

        foreach (CharacterInfo c in charPrefs.lockedCharacters)
        {
            // Same saved-state scheme as weapons: a missing key becomes 1, and only 2 unlocks the
            // character.
            if (PlayerPrefs.GetInt(c.CharacterName) == 0) PlayerPrefs.SetInt(c.CharacterName, 1);
            if (PlayerPrefs.GetInt(c.CharacterName) == 2) charPrefs.unlockedCharacters.Add(c);
        }
    }

    public void InputParams()
    {
        jump = Input.GetAxis("Jump");
        focus = Input.GetAxis("Fire2");
        // Raw axes skip Unity's input smoothing, so button axes such as crouch and keyboard sprint
        // read exactly 0 or 1 when pressed.
        crouch = Input.GetAxisRaw("Crouch");

        if (UsingJoyPad)
        {
            horiz = Input.GetAxis("Joy_LStick Horizontal");
            vert = Input.GetAxis("Joy_LStick Vertical");
            sprint = Input.GetAxis("JoyTrigger");
        }
        else
        {
            horiz = Input.GetAxis("Horizontal");
            vert = Input.GetAxis("Vertical");
            sprint = Input.GetAxisRaw("Fire3");
        }

        

        
    }

    /// <summary>
    /// this will be used to restart the game
    /// </summary>
    public void DeathEvent()
    {
        AudioManager.instance.StopAllLoops();
        AudioManager.instance.Play("gameOver");

        Cursor.visible = true;
        Cursor.lockState = CursorLockMode.None;

        gameSessionStarted = false;

        // Needs the camera, player and character UI singletons to exist in the loaded scene.
        CameraFollowTELRILIN.current.loopAroundPlayer = true;
        Player.current.playerRB.velocity = Vector3.zero;

        CharacterUI.current.GameOverFade.SetActive(true);
    }

    /// <summary>
    /// Restarts the whole Terra Firma application.
    /// </summary>
    public void ResetApplication()
    {
        // timeScale persists across scene loads, so it is reset first; otherwise a game paused at
        // 0 would open the menu frozen.
        Time.timeScale = 1f;
        gameSessionStarted = false;
        setStage = 0;

        AudioManager.instance.Play("playerspawn");
        SceneManager.LoadScene("Scene_MainMenu");
    }

    /// <summary>
    /// Starts an asynchronous Stage load, while keeping the Game Manager.
    /// </summary>
    public void LoadStage()
    {
        if (!isLoading) StartCoroutine("LoadAsync");
    }

    IEnumerator LoadAsync()
    {
        isLoading = true;

        // Loading by build index in the default single mode replaces the current scene; this
        // object survives because of DontDestroyOnLoad.
        AsyncOperation asyncLoad = SceneManager.LoadSceneAsync(setStage);

        while (!asyncLoad.isDone) yield return null;

        isLoading = false;
    }

    /// <summary>
    /// Reloads the current scene, primitive mode.
    /// </summary>
    public void ResetStage()
    {
        // A reset reloads the active scene; the stored stage index (setStage) stays as it is.
        Scene activeScene = SceneManager.GetActiveScene();
        AudioManager.instance.StopAllLoops();
        gameSessionStarted = false;
        // Reloads by build index, so unsaved changes in the scene are discarded and every scene
        // object starts over.
        SceneManager.LoadScene(activeScene.buildIndex);
    }

    #endregion
}
