using UnityEngine;
using UnityEngine.Events;
using UnityEngine.UI;

public class StageManager : MonoBehaviour
{
    public static StageManager current;

    [Header("Player Information")]
    Player playerInf;

    [Header("Stage Information")]
    public StageInfo StageInf;
    [HideInInspector]
    public float KarmaNeeded;
    Image StageLogo;

    [Header("PhoneBooths")]
    public Transform[] phoneBooths;

    [Header("UI")]
    CharacterUI charUI;

    [Header("Fades")]
    public Animator fadeAnim;

    [Header("Event on Game Session Start")]
    public UnityEvent gameSessionEvent;

    [Header("Event On Full Karma")]
    public UnityEvent fullKarmaEvent;
    bool karmaEventInvoked;
    bool gameSessionEventInvoked;

    void Awake()
    {
        current = this;                     // Allow script elements to access StageManager.
    }

    private void Start()
    {
        // Menus leave timeScale at 0 before loading, so it must be restored here.
        Time.timeScale = 1.0f;              //Set Time to Normal.
        fadeAnim.SetTrigger("OpenFade");    // Fade transition upon entering Scene.

        playerInf = Player.current;         //Access player in stage.
        charUI = CharacterUI.current;       //Access CharacterUI.

        if(!StageInf.DisplayLogo)           //If a stage doesn't need a logo, disable it at runtime.
        {
            charUI.StageLogo.enabled = false;
        }

        if(StageInf.isCountDown)
        {
            // These are set in Start, so Timer's own Start must run afterwards to see them.
            Timer.current.isCountingDown = true;
            Timer.current.startTime = StageInf.stageTime;
        }

        //Set Stage's specified Karma value upon entering a stage.
        playerInf.maxKarma = StageInf.KarmaNeeded;      
        KarmaNeeded = StageInf.KarmaNeeded;
        GameManager.instance.FallResetDistance = StageInf.FallReset;
    }

    /// <summary>
    /// LateUpdate lets karma changes made in this frame's Update count before the check.
    /// </summary>
    private void LateUpdate()
    {
        // Check to see if weapon prompts can now be displayed to player.
        if(GameManager.instance.gameSessionStarted && !gameSessionEventInvoked)
        {
            gameSessionEvent.Invoke();
            // Each event fires once per stage load; the flags are never reset.
            gameSessionEventInvoked = true;
        }     
        
        // Check to see if Karma Condition is met.
        if(playerInf.currentKarma >= KarmaNeeded && !karmaEventInvoked)
        {
            fullKarmaEvent.Invoke();
            karmaEventInvoked = true;
        }
    }
}
