using UnityEngine;

/// <summary>
/// Swings the held melee weapon on Fire1. Targets in reach take the weapon's ray-cast damage and
/// force at its level, and a weapon with UniqueBehavior curses each target it hits through
/// WickWeapon. Weapon.WeaponSwitch sets weaponInf and turns this on.
/// </summary>
public class MeleeWeapon : MonoBehaviour
{
    [Header("Weapon Info")]
    public WeaponType weaponInf;

    Player playerInf;
    Weapon playerWep;
    WickWeapon wickWep;
    float nextSwing;

    void Start()
    {
        playerInf = Player.current;
        playerWep = playerInf.playerWep;
    }

    void Update()
    {
        if (Time.timeScale == 0 || weaponInf == null) { return; }

        int lvl = playerWep.currentWeaponLvl - 1;
        ParticleSystem charged = playerInf.playerFX.MeleeWepCharged;

        // The charged effect shows while the next swing is ready.
        bool isReady = Time.time >= nextSwing;
        if (isReady && !charged.isPlaying) { charged.Play(); }

        if (isReady && Input.GetButtonDown("Fire1") && !playerWep.switchBuffer)
        {
            // FireRate is the time in seconds between swings at this level.
            nextSwing = Time.time + weaponInf.FireRate[lvl];
            charged.Stop();
            Swing(lvl);
        }
    }

    void OnDisable()
    {
        if (playerInf != null) { playerInf.playerFX.MeleeWepCharged.Stop(); }
    }

    /// <summary>
    /// Each target in the weapon's line (Weapon.TargetsInLine) is hit once, force only when
    /// sendsForce, as FistCombat.Attack does.
    /// </summary>
    void Swing(int lvl)
    {
        if (weaponInf.ShootSounds[lvl]) { playerWep.WeaponSounds.PlayOneShot(weaponInf.ShootSounds[lvl]); }

        foreach (Target hitTarget in playerWep.TargetsInLine(weaponInf, lvl))
        {
            hitTarget.RecieveDamage(Random.Range(weaponInf.RayCastMinDamage[lvl], weaponInf.RayCastMaxDamage[lvl] + 1), true);
            if (weaponInf.sendsForce) { hitTarget.RecieveForce(weaponInf.RayCastForce[lvl]); }
            hitTarget.RecieveUpwardsForce(weaponInf.RayCastUpwardsForce[lvl]);

            if (weaponInf.UniqueBehavior)
            {
                // The curse script sits on the player or one of its children.
                if (wickWep == null) { wickWep = playerInf.GetComponentInChildren<WickWeapon>(); }
                if (wickWep != null) { wickWep.ApplyCurse(hitTarget); }
            }
        }
    }
}
