/*
 * Runs one conversation at a time. StartDialog hides the game interface, disables the pause menu
 * and player control, queues each line's sentence, and shows the first line. Each sentence is
 * typed one character at a time on real time, while voice syllables play at voxSpeed intervals.
 * Update moves to the next line on Interact once the text is complete, shows the whole line after
 * three presses during typing, and ends the conversation on Cancel. EndDialogue restores the
 * interface and control and calls the triggering DialogEvent's UnTrig.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;


public class DialogManager : MonoBehaviour
{

    public static DialogManager current;
    [Header("Player Data")]
    Player playerInf;

    [Header("UI Data")]
    public GameObject gameInterface;
    public Canvas dialogCanvas;
    public GameObject dialogBox;
    public GameObject dialogPrompt;

    public Text dialogtext;

    PauseMenu pauseMenu;

    Animator boxAnim;
    bool canSkip;

    [Header("Text Parameters")]
    public float TextSpeed = 0.0002f;

    [Header("Actor Settings")]
    public GameObject CurrentActor;
    public GameObject ActorObj;
    public Text ActorName;
    public Image Facepic;

    private VoiceType voiceInf;

    Queue<string> sentences;
    string dialogReference;
    bool isDialogEnabled;

    int presses = 0;
    float EndSound = 0;

    int currentDialog = 0;
    Dialog[] dialogSet;
    DialogEvent trigger;
    bool voxEnabled = true;
    float voxSpeed = 0.18f;

    void Awake()
    {
        current = this;
    }
    void Start()
    {
        playerInf = Player.current;
        sentences = new Queue<string>();
        ActorName.text = "";
        boxAnim = dialogBox.GetComponent<Animator>();
        pauseMenu = FindObjectOfType<PauseMenu>();

    }

    void Update()
    {

        //Max presses until the message is done
        int pressesUntilEnd = 3;

        //Speed of the voice..
        float regularSpeed = 0.18f;
        float mashSpeed = 0.1f;

        if (isDialogEnabled)
        {

            //Keep going
            if (Input.GetButtonDown("Interact") && dialogtext.text == dialogReference)
            {
                DisplayNextSentence();
            }

            if (Input.GetButtonDown("Cancel"))
            {
                AudioManager.instance.Play("inspect");
                EndDialogue();
            }

            //Then speed it up by mashing each press through...
            if (Input.GetButtonDown("Interact") && presses < pressesUntilEnd)
            {
                presses++;
            }

            //End it...
            if (presses == pressesUntilEnd)
            {
                StopAllCoroutines();
                dialogtext.text = dialogReference;
                presses = 0;
            }


            //Voice Sound Function
            if (voiceInf != null)
            {
                //Check sentence length...
                if (dialogtext.text == dialogReference)
                {
                    StopCoroutine("VoxSpeech");
                }
                else if (voxEnabled)
                {
                    //Talking logic
                    StartCoroutine(VoxSpeech(voxSpeed));
                }
            }

            if (dialogtext.text == dialogReference)
            {
                dialogPrompt.SetActive(true);

                // EndSound makes the end-of-sentence sound play only once per completed line; it
                // resets when the text no longer matches.
                if (EndSound == 0)
                {
                    AudioManager.instance.Play("dialogbox_endSentence");
                    EndSound = 1;
                }
            }
            else
            {
                dialogPrompt.SetActive(false);
                EndSound = 0;
            }
        }

        //Fast forward
        if (Input.GetButton("Interact"))
        {
            voxSpeed = mashSpeed;
        }
        else
        {
            voxSpeed = regularSpeed;
        }
    }

    #region Dialog System

    public void StartDialog(Dialog[] dialog, DialogEvent trig, bool skipEnabled)
    {
        trigger = trig;

        //UI STUFF
        AudioManager.instance.Play("dialogbox_enter");
        gameInterface.SetActive(false);
        pauseMenu.enabled = false;

        boxAnim.SetTrigger("open");
        playerInf.DisableCtrl();
        // Sentences are cleared before queuing, so a new conversation never inherits lines from
        // the previous one.
        sentences.Clear();

        //Enque the sentences
        foreach (Dialog dialogSent in dialog)
        {
            sentences.Enqueue(dialogSent.sentence);
        }

        isDialogEnabled = true;
        voxEnabled = true;

        //Change the dialog set...
        dialogSet = dialog;


        DisplayNextSentence();
    }

    void DisplayNextSentence()
    {
        if (sentences.Count == 0)
        {
            EndDialogue();
            return;
        }

        // dialogSet and the sentence queue both advance once per call, which keeps currentDialog
        // matched to the sentence being dequeued.
        dialogSet[currentDialog].DialogEvent.Invoke();
        ActorName.text = dialogSet[currentDialog].ActorName;
        voiceInf = dialogSet[currentDialog].voiceInf;

        // A line with no face sprite keeps the previous line's face.
        if (dialogSet[currentDialog].facepic != null)
        {
            Facepic.sprite = dialogSet[currentDialog].facepic;
        }

        string sentence = sentences.Dequeue();

        //Set sentence for sensing if the sentence is done
        dialogReference = sentence;

        //Reset the presses
        presses = 0;

        //Start the animation routine
        StopAllCoroutines();

        //If the current dialog has not reached the end...
        if (currentDialog < dialogSet.Length)
        {
            currentDialog++;
        }

        StartCoroutine(TypeSentence(sentence, TextSpeed));
        StartCoroutine(VoxSpeech(voxSpeed));
    }


    IEnumerator VoxSpeech(float speed)
    {
        //Sfx
        if (isDialogEnabled && voiceInf != null)
        {
            // Plays a random syllable from the current voice at 0.4 volume, then blocks new
            // syllables for the given number of scaled seconds.
            ObjectPool.PlaySound(voiceInf.Syllables[Random.Range(0, voiceInf.Syllables.Length)], 0.4f);
        }
        voxEnabled = false;

        yield return new WaitForSeconds(speed);

        voxEnabled = true;
    }
    IEnumerator TypeSentence(string sentence, float speed)
    {
        dialogtext.text = "";

        foreach (char letter in sentence.ToCharArray())
        {

            //dialog text is value
            dialogtext.text += letter;

            // Holding Interact types one character per frame. Otherwise the wait uses real time,
            // so typing continues when the game is paused; even the default 0.0002 s wait lasts at
            // least one frame.
            if (Input.GetButton("Interact"))
            {
                yield return null;
            }
            else
            {
                yield return new WaitForSecondsRealtime(speed);
            }
        }
    }

    void EndDialogue()
    {
        //UI stuff
        isDialogEnabled = false;
        StopAllCoroutines();
        voxEnabled = true;

        dialogtext.text = "";
        sentences.Clear();
        currentDialog = 0;

        gameInterface.SetActive(true);
        pauseMenu.enabled = true;

        boxAnim.SetTrigger("close");

        // UnTrig runs postEvent and restores the camera before the player gets control back.
        trigger.UnTrig();
        trigger = null;

        AudioManager.instance.Play("dialogbox_enter");
        playerInf.EnableCtrl();

    }
    #endregion
}
