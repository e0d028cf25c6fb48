using System.Collections;
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// The player's weapons: slot 0 of the list is the fists, the others are guns or melee weapons.
/// Fires the current gun as its WeaponType says at its level, keeps each weapon's heat, experience
/// and level, and switches between slots.
/// </summary>
public class Weapon : MonoBehaviour
{
    /// <summary>
    /// How the character holds the weapon, set per WeaponType.
    /// </summary>
    public enum WeaponHandle
    {
        Fists,
        OneHanded,
        TwoHanded,
        Heavy,
        Melee,
    }

    #region Weapon Slots
    [Header("Weapon Slots")]
    /// <summary>
    /// Slot 0 must hold the fists; an empty slot is null or has no weaponInf.
    /// </summary>
    public List<WeaponSpecs> weapons = new List<WeaponSpecs>();
    public int currentWeapon;
    public int currentWeaponLvl = 1;
    #endregion

    #region Weapon State
    [Header("Weapon State")]
    public bool isWeaponActive;
    public bool switchBuffer;
    public float MaxExp;
    public float expDisplay;
    #endregion

    [Header("Audio")]
    public AudioSource WeaponSounds;

    Player playerInf;
    CharacterUI charUI;
    float nextFire;
    bool isFiring;

    void OnEnable()
    {
        // Player.EnableCtrl turns this back on after a dialog; the fists come back with it.
        playerInf = GetComponent<Player>();
        if (playerInf != null && IsHeld(currentWeapon)) { SetAttackScripts(); }
    }

    void Start()
    {
        playerInf = GetComponent<Player>();
        charUI = CharacterUI.current;
        RefreshSpecs();
    }

    void Update()
    {
        // Nothing fires or cools while paused or while the weapon wheel holds time.
        if (Time.timeScale == 0) { return; }
        if (!IsHeld(currentWeapon)) { return; }

        WeaponHeat();
        RefreshSpecs();

        WeaponSpecs wep = weapons[currentWeapon];
        WeaponType wepInf = wep.weaponInf;

        // Holding Fire1 with anything but the fists counts as an active weapon; released, the flag
        // drops, unless a switch buffer set it.
        bool held = currentWeapon > 0 && Input.GetButton("Fire1");
        if (held) { isWeaponActive = true; }
        else if (isFiring) { isWeaponActive = false; }
        isFiring = held;

        // Melee weapons swing through MeleeWeapon.
        if (currentWeapon == 0 || wepInf.isMeleeWeapon || switchBuffer) { return; }

        bool trigger = wepInf.isAutomatic ? Input.GetButton("Fire1") : Input.GetButtonDown("Fire1");
        if (trigger && !wep.isOverheating && Time.time >= nextFire)
        {
            Shoot(wep);
        }
    }

    #region Shooting
    void Shoot(WeaponSpecs wep)
    {
        WeaponType wepInf = wep.weaponInf;
        int lvl = currentWeaponLvl - 1;

        // FireRate is the time in seconds between shots at this level.
        nextFire = Time.time + wepInf.FireRate[lvl];

        if (wepInf.isRaycast)
        {
            foreach (Target hitTarget in TargetsInLine(wepInf, lvl))
            {
                hitTarget.RecieveDamage(Random.Range(wepInf.RayCastMinDamage[lvl], wepInf.RayCastMaxDamage[lvl] + 1), true);
                if (wepInf.sendsForce)
                {
                    hitTarget.RecieveForce(wepInf.RayCastForce[lvl]);
                    hitTarget.RecieveUpwardsForce(wepInf.RayCastUpwardsForce[lvl]);
                }
                // Without piercing only the nearest target is hit.
                if (!wepInf.PiercingRayCast) { break; }
            }
        }
        else
        {
            ShootProjectile(wepInf, lvl);
        }

        if (wepInf.ShootSounds[lvl]) { WeaponSounds.PlayOneShot(wepInf.ShootSounds[lvl]); }

        // Each shot heats the weapon; at maxEnergy it locks until it has cooled to 0.
        if (wepInf.maxEnergy > 0)
        {
            wep.WeaponHeat += wepInf.energyPower[lvl];
            if (wep.WeaponHeat >= wepInf.maxEnergy)
            {
                wep.WeaponHeat = wepInf.maxEnergy;
                wep.isOverheating = true;
            }
        }
    }

    /// <summary>
    /// Spawns the level's projectile from the pool facing the aim, with shootVelocity (local to
    /// the aim) plus the player's velocity when FollowMomentum, and ProjectileForce forward.
    /// </summary>
    void ShootProjectile(WeaponType wepInf, int lvl)
    {
        Quaternion aim = Quaternion.LookRotation(transform.forward);
        GameObject proj = ObjectPool.Spawn(wepInf.Projectiles[lvl], transform.position, aim);
        if (proj == null) { return; }

        Rigidbody projRB = proj.GetComponent<Rigidbody>();
        if (projRB != null)
        {
            Vector3 velocity = aim * wepInf.shootVelocity[lvl];
            if (wepInf.FollowMomentum) { velocity += playerInf.playerRB.velocity; }
            projRB.velocity = velocity;
            projRB.AddForce(transform.forward * wepInf.ProjectileForce);
        }

        // Homing projectiles lock onto the nearest target in the ray-cast line.
        HomingMissile homing = proj.GetComponent<HomingMissile>();
        if (homing != null)
        {
            List<Target> inLine = TargetsInLine(wepInf, lvl);
            homing.target = inLine.Count > 0 ? inLine[0].transform : null;
        }
    }

    /// <summary>
    /// Targets hit by a sphere cast of RayCastWidth over RayCastRange along the player's facing,
    /// nearest first, each once.
    /// </summary>
    internal List<Target> TargetsInLine(WeaponType wepInf, int lvl)
    {
        RaycastHit[] hits = Physics.SphereCastAll(transform.position, wepInf.RayCastWidth[lvl], transform.forward, wepInf.RayCastRange[lvl]);
        System.Array.Sort(hits, (a, b) => a.distance.CompareTo(b.distance));

        List<Target> found = new List<Target>();
        foreach (RaycastHit hit in hits)
        {
            if (!hit.collider.CompareTag("target")) { continue; }
            Target hitTarget = hit.collider.GetComponentInParent<Target>();
            if (hitTarget != null && !found.Contains(hitTarget)) { found.Add(hitTarget); }
        }
        return found;
    }
    #endregion

    #region Heat
    /// <summary>
    /// Every weapon cools by energyCooldown a second at its own level; the current one's heat goes
    /// to the heat bar.
    /// </summary>
    void WeaponHeat()
    {
        foreach (WeaponSpecs wep in weapons)
        {
            if (wep == null || wep.weaponInf == null) { continue; }
            int lvl = Mathf.Clamp(wep.WeaponLvl, 1, 3) - 1;
            wep.WeaponHeat = Mathf.Max(0f, wep.WeaponHeat - wep.weaponInf.energyCooldown[lvl] * Time.deltaTime);
            if (wep.WeaponHeat <= 0) { wep.isOverheating = false; }
        }

        // A weapon without heat shows the bar as a cooled gun does.
        if (charUI != null) { charUI.HeatBarUpdate(weapons[currentWeapon].WeaponHeat); }
    }
    #endregion

    #region Experience
    /// <summary>
    /// Adds to the current weapon's exp. Past the level's MaxValues entry the weapon levels up, up
    /// to 3, keeping the rest; at level 3 exp stops at its MaxValues entry.
    /// </summary>
    public void GainExp(float exp)
    {
        if (!IsHeld(currentWeapon)) { return; }
        WeaponSpecs wep = weapons[currentWeapon];
        float[] maxValues = wep.weaponInf.MaxValues;

        wep.WeaponExp += exp;
        if (wep.WeaponExp > maxValues[wep.WeaponLvl - 1])
        {
            if (wep.WeaponLvl < 3)
            {
                wep.WeaponExp -= maxValues[wep.WeaponLvl - 1];
                wep.WeaponLvl++;
                if (playerInf.playerFX.levelUpEffect) { playerInf.playerFX.levelUpEffect.Play(); }
            }
            else
            {
                wep.WeaponExp = maxValues[wep.WeaponLvl - 1];
            }
        }
        RefreshSpecs();
    }
    #endregion

    #region Weapon Switching
    /// <summary>
    /// Takes up the weapon in slot; empty slots are ignored. Shows its icon, plays its Equip sound
    /// and hands Fire1 to the fists (slot 0), the melee script or this script.
    /// </summary>
    public void WeaponSwitch(int slot)
    {
        if (!IsHeld(slot)) { return; }
        currentWeapon = slot;
        RefreshSpecs();

        WeaponType wepInf = weapons[slot].weaponInf;
        if (charUI == null) { charUI = CharacterUI.current; }
        charUI.WeaponIconChange(wepInf.WeaponIcon);
        if (wepInf.Equip) { WeaponSounds.PlayOneShot(wepInf.Equip); }
        SetAttackScripts();
    }

    /// <summary>
    /// Fists only for slot 0 and MeleeWeapon only for a melee weapon, and neither while control is
    /// off (this script disabled).
    /// </summary>
    void SetAttackScripts()
    {
        WeaponType wepInf = weapons[currentWeapon].weaponInf;
        playerInf.playerFists.enabled = enabled && currentWeapon == 0;
        if (wepInf.isMeleeWeapon) { playerInf.playerMeleeWep.weaponInf = wepInf; }
        playerInf.playerMeleeWep.enabled = enabled && wepInf.isMeleeWeapon;
    }

    /// <summary>
    /// Started by name on every switch; like Player's SwitchBuffer it holds the flags for 0.5 s.
    /// </summary>
    IEnumerator SwitchBuffer()
    {
        switchBuffer = true;
        isWeaponActive = true;
        yield return new WaitForSeconds(0.5f);
        switchBuffer = false;
        isWeaponActive = false;
    }
    #endregion

    bool IsHeld(int slot)
    {
        return slot >= 0 && slot < weapons.Count && weapons[slot] != null && weapons[slot].weaponInf != null;
    }

    /// <summary>
    /// Copies the current weapon's level and exp into the public display values.
    /// </summary>
    void RefreshSpecs()
    {
        if (!IsHeld(currentWeapon)) { return; }
        WeaponSpecs wep = weapons[currentWeapon];
        wep.WeaponLvl = Mathf.Clamp(wep.WeaponLvl, 1, 3);
        currentWeaponLvl = wep.WeaponLvl;
        MaxExp = wep.weaponInf.MaxValues[currentWeaponLvl - 1];
        expDisplay = wep.WeaponExp;
    }
}
