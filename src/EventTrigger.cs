/*
 * On the player's first entry, fires initialEvent and sets the field animator's isDisabled, then
 * fires timerEvent after timer seconds. With refreshTrigger the field re-arms after refreshTimer
 * more seconds, e.g. 2.2 + 5 = 7.2 s after entry by default; hasInit blocks entries until then.
 */
using System.Collections;
using UnityEngine;
using UnityEngine.Events;

public class EventTrigger : MonoBehaviour
{
    public UnityEvent initialEvent;
    [Header("Timer Event")]
    public float timer = 2.2f;
    public UnityEvent timerEvent;
    [Header("EventTrigger Refresh")]
    public bool refreshTrigger;
    public float refreshTimer = 5;
    bool hasInit;
    public Animator triggerFieldAnim;

    private void OnTriggerEnter(Collider other)
    {
        if (hasInit is false && other.CompareTag("Player"))
        {
            initialEvent.Invoke();
            triggerFieldAnim.SetBool("isDisabled", true);
            StartCoroutine("InitEvent");
            hasInit = true;
        }
    }
    IEnumerator InitEvent()
    {
        yield return new WaitForSeconds(timer);
        timerEvent.Invoke();
        if (refreshTrigger)
        {
            yield return new WaitForSeconds(refreshTimer);
            triggerFieldAnim.SetBool("isDisabled", false);
            hasInit = false;
        }
    }
}
