/*
 * Shows the current character's portrait in a UI Image, choosing sprites from avElements by the
 * player's currentCharacter index. Each Update resyncs that index, restores the Idle sprite when
 * Fire1 is released, and counts down a random timer that starts a blink. PissedFace and HurtFace
 * are public coroutines for reactions. While HurtFace runs, isHurt makes Update skip both posing
 * and blinking, and frozen time skips Update entirely.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

public class CharAvatar : MonoBehaviour
{
    public static CharAvatar current;
    private Player playerInf;
    public Image CharAv; //Character avatar

    public int avatarFlag; //Characer number
    public CharAvElements[] avElements;

    bool isAngry = false;
    bool isHurt = false;

    int BlinkWait = 0;
    bool isIdle = true;

    /// <summary>
    /// Set in Start rather than Awake, so Player.current must already be assigned by then.
    /// </summary>
    void Start() {
        current = this;
        playerInf = Player.current;
        avatarFlag = playerInf.currentCharacter;
    }

    void Update() {

        //If time is frozen...
        if (Time.timeScale == 0) {
            return;
        }

        //Redundancy
        avatarFlag = playerInf.currentCharacter;

        //Regular Pose
        if (isHurt) {
            // Returning here stops a Fire1 release or a blink from overwriting the hurt frames,
            // and also pauses the blink countdown.
            return;
        }

        if (Input.GetButtonUp("Fire1")) {
            CharAv.sprite = avElements[avatarFlag].Idle;
        }


        // Integer Random.Range excludes the maximum, so the countdown restarts at 50 to 149
        // frames, roughly 0.8 to 2.5 seconds at 60 fps.
        if (BlinkWait == 0) {
            BlinkWait = Random.Range(50, 150);
            StartCoroutine("BlinkIt");
        }

        if (isIdle) {
            BlinkWait--;
        }
        

    }


    #region Animation

    //Reactions
    public IEnumerator PissedFace() {
        // Angry frame lasts half a second of scaled time, but a blink or Fire1 release in that
        // window can replace it early.
        CharAv.sprite = avElements[avatarFlag].angry[0];

        yield return new WaitForSeconds(.5f);

        CharAv.sprite = avElements[avatarFlag].Idle;
    }

    public IEnumerator HurtFace() {
        // Flickers hurt[0] and hurt[1] twice for 0.1 s each, 0.4 s in all, before settling on
        // Idle.
        isHurt = true;
        float time = 0.1f;

        CharAv.sprite = avElements[avatarFlag].hurt[0];

        yield return new WaitForSeconds(time);

        CharAv.sprite = avElements[avatarFlag].hurt[1];

        yield return new WaitForSeconds(time);

        CharAv.sprite = avElements[avatarFlag].hurt[0];

        yield return new WaitForSeconds(time);

        CharAv.sprite = avElements[avatarFlag].hurt[1];

        yield return new WaitForSeconds(time);

        CharAv.sprite = avElements[avatarFlag].Idle;
        isHurt = false;
    }

    IEnumerator BlinkIt() {

        float altIdleNum = 50f; //Chance of the alternate idle pose
        // Each blink frame lasts about two frames of the frame time measured when the coroutine
        // starts.
        float time = 2.04f * Time.deltaTime;

        yield return new WaitForSeconds(time);
        //Frame 1
        CharAv.sprite = avElements[avatarFlag].blink[0];

        yield return new WaitForSeconds(time);
        //Frame 2
        CharAv.sprite = avElements[avatarFlag].blink[1];

        yield return new WaitForSeconds(time);
        // Random.Range(0, 100) yields 0 to 99, so rolls 51 to 99 give Idle and 0 to 50 give
        // altIdle; for example, a roll of 50 fails the test and shows altIdle.
        if (Random.Range(0, 100) > altIdleNum) {
            CharAv.sprite = avElements[avatarFlag].Idle;
        }
        else {
            CharAv.sprite = avElements[avatarFlag].altIdle;
        }
    }

    #endregion
}
