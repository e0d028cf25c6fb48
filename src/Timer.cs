/*
 * Shows stage time as minutes and seconds. It either counts up from when Start ran or counts down
 * from startTime, one whole second at a time. isCountingDown and startTime must be set before
 * Start runs, because Start picks the mode and, when counting up, overwrites startTime with the
 * current time. A countdown that reaches zero calls Finnish, which turns the text red and freezes
 * it.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

public class Timer : MonoBehaviour
{
    public static Timer current;

    public Text timerText;  
    public float startTime;
    bool finnished;

    public bool isCountingDown;
    public float t;
    float currCountdownValue;
    bool cdSFX;

    private void Awake()
    {
        current = this;
    }

    private void Start()
    {
        if (isCountingDown)
        {
            StartCoroutine("StartCountdown", startTime);
        }
        else
        {
            startTime = Time.time;
        }
    }

    IEnumerator StartCountdown(float countdownValue)
    {       
        currCountdownValue = countdownValue;

        // The count drops once per scaled second, so a time scale of zero stops it. Starting from
        // 10, the flash begins when the value reaches 5 and then repeats every second, because
        // CountDownSFX clears cdSFX after 0.4 s.
        while (currCountdownValue > 0)
        {
            yield return new WaitForSeconds(1.0f);
            currCountdownValue--;

            if(currCountdownValue < 6 && !cdSFX)
            {
                StartCoroutine("CountDownSFX");
                cdSFX = true;
            }
            if(currCountdownValue <= 0)
            {
                StopCoroutine("CountDownSFX");
            }
        }
    }

    IEnumerator CountDownSFX()
    {
        timerText.color = Color.yellow;
        AudioManager.instance.Play("countdown");
        yield return new WaitForSeconds(0.2f);
        timerText.color = Color.white;
        yield return new WaitForSeconds(0.2f);
        cdSFX = false;
    }


    void Update()
    {
        if (finnished)
        {
            return;
        }
        if(currCountdownValue <= 0 && isCountingDown)
        {
            Finnish();
        }

        if (isCountingDown)
        {
            t = currCountdownValue;   // Take Countdown value.
        }
        else
        {
            t = Time.time - startTime;
        }

        // Example: a t of 125.7 is truncated to 125 and shown as "2:05".
        string minutes = ((int)t / 60).ToString();
        string seconds = ((int)t % 60).ToString("00");

        timerText.text = minutes + ":" + seconds;

    }

    public void Finnish()
    {
        timerText.color = Color.red;
        finnished = true;
    }
}
