/*
 * Stores a scripted conversation: an array of Dialog lines, each with a speaker, voice, face
 * sprite and its own UnityEvent. BeginDialog hands these to the scene's DialogManager. When the
 * manager finishes, it calls UnTrig, which fires postEvent and returns the camera to following the
 * player. An emitAfterSummon event registers itself with SummonStoreManager.current in Start; the
 * other trigger modes do nothing here.
 */
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.Events;


[System.Serializable]
public class Dialog
{
    public string ActorName = "Unnamed Actor";
    public VoiceType voiceInf;
    public Sprite facepic;

    [TextArea(3, 3)]
    public string sentence;

    /// <summary>
    /// DialogManager invokes this event when the line is displayed.
    /// </summary>
    public UnityEvent DialogEvent;
}

public class DialogEvent : MonoBehaviour
{
    [Header("Player Info")]
    private Player playerInf;
    private PlayerVisual playerVis;
    private Transform playerPos;

    [Header("Event Settings")]
    public DialogTriggers setTrigger;

    [Header("Dialog")]
    private DialogManager dialogmanager;

    public bool canSkip = true;
    public Dialog[] dialog;

    [Header("Camera Settings")]
    public float cameraAdjust = 0;
    private CameraFollowTELRILIN camInf;
    private Transform CameraPos;

    [Header("Post Event")]
    public UnityEvent postEvent;


    public enum DialogTriggers
    {
        emitAfterSummon, emitByTrigger, emitBeforeSummon
    }

    void Awake()
    {
        // Takes the first active DialogManager found, so the scene is expected to have one.
        dialogmanager = FindObjectOfType<DialogManager>();
    }

    void Start()
    {

        void PlayerParams()
        {
            playerInf = Player.current;
            playerVis = playerInf.GetComponentInChildren<PlayerVisual>();
            playerPos = playerInf.transform;
        }

        PlayerParams();

        camInf = CameraFollowTELRILIN.current;
        // The camera follow object is cached here so UnTrig can reparent it.
        CameraPos = camInf.CameraFollowObj.transform;


        switch (setTrigger)
        {
            case DialogTriggers.emitAfterSummon:
                SummonStoreManager.current.dialogEvent = this;
                break;
            case DialogTriggers.emitBeforeSummon:
                break;
            case DialogTriggers.emitByTrigger:
                break;

        }



    }
    public void BeginDialog()
    {
        dialogmanager.StartDialog(dialog, this, canSkip);
    }
    public void UnTrig()
    {
        postEvent.Invoke();
        camInf.isDialog = false;
        // Puts the camera follow object back under the player so it follows them again.
        CameraPos.transform.parent = playerInf.transform;
        CameraFollowTELRILIN.current.loopAroundPlayer = false;

        if (MusicManager.current)
        {
            MusicManager.current.IntroMusic();
        }
        
        // Sets the camera's rotY to cameraAdjust once the dialog ends.
        camInf.rotY = cameraAdjust;
    }

    void OnDrawGizmos()
    {
        // Draws the icon named dialog_ico from the project's Gizmos folder at this object's
        // position.
        Gizmos.DrawIcon(transform.position, "dialog_ico", true);
    }

}
