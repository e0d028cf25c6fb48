/*
 * Runs a three-step fist combo. Each Fire1 press inside the timer window advances Punch01,
 * Punch02, then Kick, sets the matching animator trigger and, when the player moves faster than 10
 * with movement active, adds a forward velocity burst. The AttackTimer coroutine counts
 * currentTime up in ticks and ends the combo when it reaches attackTimer. Attack does the actual
 * hit: it sphere-casts forward and damages tagged targets using per-step values from the current
 * weapon; nothing in this class calls it. All references come from Player.current in Start, so the
 * player must be set up first.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// This script is the CORE of the Game's fist-based melee attacking.
/// </summary>
public class FistCombat : MonoBehaviour
{
    /// <summary>
    /// Combo step: 0 is Punch01, 1 is Punch02, 2 is Kick. It also indexes the per-step arrays in
    /// Attack.
    /// </summary>
    public int currentAttack;
    /// <summary>
    /// Counted in ticks, not seconds. Each tick waits 0.01 s but lasts at least one frame, so at 60
    /// fps the default 30 is about half a second.
    /// </summary>
    public float attackTimer = 30;
    public float currentTime;

    bool isAttacking = false;

    Player playerInf;
    Animator playerAnim;
    Rigidbody playerRB;
    PlayerVisual playerVis;
    CharacterInfo charInf;
    Weapon playerWep;
    MeleeWeapon playerMeleeWep;

    enum Attacks
    {
        Punch01, Punch02, Kick
    };

    void Start()
    {
        playerInf = Player.current;
        playerRB = playerInf.playerRB;
        playerVis = playerInf.playerVis;
        playerAnim = playerVis.playerAnim;
        playerWep = playerInf.playerWep;
        playerMeleeWep = playerInf.playerMeleeWep;
        charInf = playerInf.charInf;
    }
    void Update()
    {

        // Fist combat is turned off while a melee weapon is active or a non-zero weapon is
        // selected; Weapon turns it back on when slot 0 is taken up or control returns.
        if (playerMeleeWep.isActiveAndEnabled || playerWep.currentWeapon != 0) this.enabled = false;
        // Once a timer has counted to the end, the count is cleared so a later press isn't read as
        // an in-window follow-up.
        if (currentTime == attackTimer) currentTime = 0f;

        // Step 3 is reached only by a press during the Kick. It resets the combo and stops the
        // running timer.
        if (currentAttack >= 3)
        {
            currentTime = 0f;
            StopAllCoroutines();
            isAttacking = false;
            currentAttack = 0;
        }

        if (Input.GetButtonDown("Fire1") && currentAttack < 3)
        {
            if (!isAttacking)
            {
                StartCoroutine("AttackTimer", attackTimer);
                isAttacking = true;
            }

            // The first press sees currentTime 0 and plays Punch01. A later press advances only
            // after at least one tick and restarts the window. For example, presses at ticks 0, 12
            // and 20 give Punch01, Punch02, Kick.
            if (currentTime > 0 && isAttacking && currentAttack < 3)
            {
                currentAttack++;
                currentTime = 0;
                StopAllCoroutines();
                StartCoroutine("AttackTimer", attackTimer);
            }

            switch (currentAttack)
            {
                case 0:
                    playerAnim.SetTrigger("Punch01");
                    // VelocityChange ignores mass, so this adds the value straight to velocity
                    // along the player's facing.
                    if (playerRB.velocity.magnitude > 10 && playerInf.playerMov.isActiveAndEnabled) playerRB.AddRelativeForce(0, 0, 12950, ForceMode.VelocityChange);
                    break;
                case 1:
                    playerAnim.SetTrigger("Punch02");
                    if (playerRB.velocity.magnitude > 10 && playerInf.playerMov.isActiveAndEnabled) playerRB.AddRelativeForce(0, 0, 12950, ForceMode.VelocityChange);
                    break;
                case 2:
                    playerAnim.SetTrigger("Kick");
                    if (playerRB.velocity.magnitude > 10 && playerInf.playerMov.isActiveAndEnabled) playerRB.AddRelativeForce(0, 0, 53050, ForceMode.VelocityChange);
                    AudioManager.instance.Play("kickSFX");
                    break;
                default:
                    break;
            }
        }
    }

    /// <summary>
    /// If the count reaches time without a restart, the combo ends and the next press starts again
    /// at Punch01.
    /// </summary>
    IEnumerator AttackTimer(float time)
    {
        while (currentTime < time)
        {
            yield return new WaitForSeconds(0.01f);
            currentTime++;
        }

        isAttacking = false;
        currentAttack = 0;
    }

    public void Attack()
    {
        // Each value is read at index currentAttack from the current weapon's arrays, so each
        // array needs entries for steps 0 to 2.
        float range = playerWep.weapons[playerWep.currentWeapon].weaponInf.RayCastRange[currentAttack];
        float width = playerWep.weapons[playerWep.currentWeapon].weaponInf.RayCastWidth[currentAttack];
        int minDmg = playerWep.weapons[playerWep.currentWeapon].weaponInf.RayCastMinDamage[currentAttack];
        int maxDmg = playerWep.weapons[playerWep.currentWeapon].weaponInf.RayCastMaxDamage[currentAttack];
        float force = playerWep.weapons[playerWep.currentWeapon].weaponInf.RayCastForce[currentAttack];
        float Upforce = playerWep.weapons[playerWep.currentWeapon].weaponInf.RayCastUpwardsForce[currentAttack];
        bool useForce = playerWep.weapons[playerWep.currentWeapon].weaponInf.sendsForce;

        // The origin is the player's position moved 3 along its facing, also on a moving platform.
        var hitInfo = Physics.SphereCastAll(playerInf.transform.position + playerInf.transform.forward * 3f, width, playerInf.transform.forward, range);

        foreach (var hit in hitInfo)
        {
            if (hit.collider.CompareTag("target"))
            {
                Target hitTarget = hit.collider.GetComponentInParent<Target>();
                // Random.Range with ints excludes the maximum, so damage runs from minDmg to
                // maxDmg minus one. Each target hit plays its own punch sound.
                hitTarget.RecieveDamage(Random.Range(minDmg, maxDmg), true);
                if (useForce) hitTarget.RecieveForce(force);
                if (useForce) hitTarget.RecieveUpwardsForce(Upforce);
                AudioManager.instance.Play("punchSFX");
            }
        }
    }
}
