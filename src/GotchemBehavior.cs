/*
 * Gives a chasing enemy a lunge attack on top of TargetFollowerAI. When that AI has detected the
 * player within its mover's stoppingPointRadius and cooldown is 0, GotchemLunge halts navigation,
 * winds up for timeBeforeLunge seconds, then launches the Rigidbody forward and up. While lunging,
 * the player is damaged within 10.5 units. Both coroutines count cooldown down, and the lunge ends
 * by handing control back through TargetFollowerAI's RefreshNav; being hurt cancels a lunge and
 * sets a 2.5 cooldown.
 */
using System.Collections;
using UnityEngine;
using UnityEngine.AI;

public class GotchemBehavior : MonoBehaviour
{
    [Header("Player Info")]
    Player playerInf;
    Transform playerTarget;
    [Header("Target Info")]
    Target target;
    TargetInfo targetInf;
    Rigidbody targetRB;
    NavMeshAgent targetAgent;
    [Header("Behavior Info")]
    TargetFollowerAI targetAI;
    TargetMover targetMov;
    public float timeBeforeLunge;
    public float cooldown = 0;
    [Header("Target Effects")]
    public Animator targetAnim;
    public ParticleSystem gotchemSparks;
    public AudioClip lungeSFX;
    public AudioSource sparkSFX;
    public AudioClip chargeSFX;
    public bool isLunging;
    void Start()
    {
        TargetParams();
        PlayerParams();
    }
    void TargetParams()
    {
        target = GetComponent<Target>();
        targetInf = target.targetInf;
        targetRB = target.targetRB;
        targetAgent = target.targetAgent;
        targetAI = GetComponent<TargetFollowerAI>();
        targetMov = targetAI.targetMov;
    }
    void PlayerParams()
    {
        playerInf = Player.current;
        playerTarget = playerInf.transform;
    }
    void Update()
    {
        // A dead player halts every lunge, effect and sound and skips the rest.
        if (playerInf.isDead is true)
        {
            StopAllCoroutines();
            isLunging = false;
            sparkSFX.Stop();
            gotchemSparks.Stop();
            return;
        }

        if (isLunging) { gotchemSparks.Play(); }
        else
        {
            gotchemSparks.Stop();
            // Clears the flag GotchemLunge sets, once no lunge is running.
            targetAI.disableRBFollow = false;
            if (targetRB.velocity.magnitude > 5 || targetAgent.velocity.magnitude > 5) { targetAnim.SetBool("isRunning", true); } else { targetAnim.SetBool("isRunning", false); }
        }

        if (Vector3.Distance(playerTarget.position, transform.position) <= 10.5f && isLunging is true && playerInf.isDead is false) { target.DmgPlayer(); } // Player hit
    }
    void FixedUpdate()
    {
        if (playerInf.isDead is true) { return; }
        if (target.isHurt)
        {
            StopAllCoroutines();
            isLunging = false;
            cooldown = 2.5f;
            sparkSFX.Stop();
            // Counts 2.5 down in steps of 0.1, about 25 steps, each taking at least 0.01 s and one
            // frame.
            StartCoroutine("GotchemCooldown");
            target.isHurt = false;
        }
        if (targetAI.detectedPlayer is true && isLunging is false && Vector3.Distance(transform.position, playerTarget.position) < targetMov.stoppingPointRadius && cooldown <= 0) // Final check for Player to jump
        { 
            StopAllCoroutines();
            targetAnim.SetBool("isRunning", false);
            StartCoroutine("GotchemLunge"); 
            // Set after StartCoroutine returns at the lunge's first wait, so the lunge's own
            // countdown starts from 5, about 50 steps.
            cooldown = 5;
        }
    }

    IEnumerator GotchemCooldown()
    {
        while (cooldown > 0)
        {
            cooldown -= 0.1f;
            yield return new WaitForSeconds(0.01f);
        }
    }
    IEnumerator GotchemLunge()
    {
        isLunging = true;
        targetAI.canNavSwitch = false;
        targetAI.disableRBFollow = true;
        targetAgent.enabled = false;
        // Navigation is switched off and the body made non-kinematic so the impulse below moves it
        // by physics.
        targetRB.isKinematic = false;
        targetRB.velocity = Vector3.zero;
        targetAnim.SetTrigger("isLunging");
        sparkSFX.Play();
        sparkSFX.PlayOneShot(chargeSFX);
        yield return new WaitForSeconds(timeBeforeLunge);
        sparkSFX.PlayOneShot(lungeSFX);
        // Force in local space: jumpVelocity upward and ten times runSpeed forward.
        targetRB.AddRelativeForce(0, targetMov.jumpVelocity, targetMov.runSpeed * 10, ForceMode.Impulse);
        while (cooldown > 0)
        {
            cooldown -= 0.1f;
            yield return new WaitForSeconds(0.01f);
        }
        // Control returns to TargetFollowerAI only after the cooldown has run out.
        targetAI.StopAllCoroutines();
        targetAI.StartCoroutine("RefreshNav");
        sparkSFX.Stop();
        isLunging = false;
    }
}
