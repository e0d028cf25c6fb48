/*
 * Runs a phone booth that fills an issue meter while citizens are listed as users. BoothAction
 * raises currentIssue by issueRate every 0.01 s. LateUpdate plays a cue at 40% and 80%, starts the
 * source playing in a loop at full, and starts SendthePigs, which raises NotorietyManager's level
 * step by step up to 3. Update clamps the meter and cancels the notoriety build whenever the meter
 * drops below full. LateUpdate resets everything once all users are gone or the meter is zero.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class PhoneBooth : MonoBehaviour
{
    enum BoothPhases
    {
        low = 1,
        medium = 2,
        max = 3,
    }

    public float maxIssue;
    public float currentIssue;
    public float issueRate;
    public int Issues;
    public List<GameObject> citizenUsers;
    bool boothIsUsed;

    public AudioSource aSrc;
    public AudioClip[] boothPhases = new AudioClip[3];
    public AudioClip boothAlertLoop;

    public ParticleSystem boothEffect;

    public int maxUsers = 5;

    public bool buildNotoriety;
    bool phase1, phase2, phase3;
    // Start is called before the first frame update
    void Start()
    {

    }

    // Update is called once per frame
    void Update()
    {
        if (currentIssue > maxIssue) { currentIssue = maxIssue; }

        if (currentIssue < maxIssue)
        {
            buildNotoriety = false;
            StopCoroutine("SendthePigs");
        }


        if (currentIssue < 0) { currentIssue = 0; }

        // Outside an active session the meter is held at zero.
        if (currentIssue > 0 && boothIsUsed == false) { currentIssue = 0; }

        // BoothAction sets boothIsUsed before its first yield, so this starts only one session.
        if (citizenUsers.Count > 0 && boothIsUsed == false)
        {
            StartCoroutine("BoothAction");
        }
    }

    private void LateUpdate()
    {
        // Destroyed citizens are pruned here, indexing backward so no element is skipped.
        for (int i = citizenUsers.Count - 1; i >= 0; i--)
        {
            if (citizenUsers[i] == null) { citizenUsers.RemoveAt(i); }
        }

        // BoothAction adds issueRate before yielding, so on a session's first frame the meter is
        // already above zero here as long as issueRate is positive.
        if (citizenUsers.Count <= 0 || currentIssue == 0)
        {
            StopAllCoroutines();
            boothIsUsed = false;
            boothEffect.Stop();
            aSrc.Stop();
            phase1 = false;
            phase2 = false;
            phase3 = false;
        }

        // Each phase flag lets its cue play once per session; with maxIssue 100, the cues come at
        // 40 and 80.
        if (boothIsUsed == true && currentIssue >= (maxIssue * .40f) && phase1 == false) { aSrc.PlayOneShot(boothPhases[(int)BoothPhases.medium - 1]); phase1 = true; }
        if (boothIsUsed == true && currentIssue >= (maxIssue * .80f) && phase2 == false) { aSrc.PlayOneShot(boothPhases[(int)BoothPhases.max - 1]); phase2 = true; }

        if (boothIsUsed == true && currentIssue == maxIssue && phase3 == false)
        {
            aSrc.Play();
            aSrc.loop = true;
            if (!buildNotoriety) { StartCoroutine("SendthePigs"); }
            phase3 = true;
        }
    }

    IEnumerator SendthePigs() //Oink Oink!
    {
        buildNotoriety = true;

        // The wait depends on the current level. Starting from -1, the level reaches 0 after 5 s,
        // 1 after 20 s, 2 after 55 s and 3 after 100 s, where the loop ends.
        while (buildNotoriety && NotorietyManager.instance.currentNotoreity < 3)
        {
            switch (NotorietyManager.instance.currentNotoreity)
            {
                case -1: yield return new WaitForSeconds(5); break;
                case 0: yield return new WaitForSeconds(15); break;
                case 1: yield return new WaitForSeconds(35); break;
                case 2: yield return new WaitForSeconds(45); break;
                case 3: yield return new WaitForSeconds(55); break;

            }

            if (NotorietyManager.instance.currentNotoreity < 3) { NotorietyManager.instance.currentNotoreity++; }
        }
    }

    IEnumerator BoothAction()
    {
        boothIsUsed = true;
        boothEffect.Play();
        aSrc.PlayOneShot(boothPhases[0]);

        while (currentIssue < maxIssue)
        {
            currentIssue += issueRate;
            // WaitForSeconds resumes at most once per frame, so the real fill rate depends on
            // frame rate.
            yield return new WaitForSeconds(.01f);
        }
    }
}
