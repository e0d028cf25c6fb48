// The weapon bank (WeaponType assets, the curse weapon's WickWeapon data) and the ObjectPool's prefabs (list 0,
// the pooled sound player, is added by the pool itself). Made once per run, so the kept GameManager, the pool and
// the weapons' Projectiles all point at the same prefabs.
using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;

public static partial class Common
{
    /// <summary>The weapon bank that the GameManager splits into unlocked and locked weapons.</summary>
    public static List<WeaponType> Weapons => weapons ??= MakeWeapons();
    static List<WeaponType> weapons;

    /// <summary>
    /// Slot 0 fists (locked, so the summon shop never offers them); a ray-cast gun, two projectile guns (pellets,
    /// homing missiles), a melee blade and the curse weapon; the Railgun stays locked until PlayerPrefs holds 2.
    /// </summary>
    static List<WeaponType> MakeWeapons() => new List<WeaponType>
    {
        Dressed(Stage.MakeFists()),
        Gun("Blaster", "Fires a beam that hits the first thing in line.", w =>
        {
            w.isRaycast = true;
            w.sendsForce = true;
            w.isAutomatic = false;
            w.povZoom = 40;
            w.FireRate = new[] { 0.25f, 0.2f, 0.15f };
            w.maxEnergy = 10f;
            w.energyPower = new[] { 4f, 3f, 2f };
            w.energyCooldown = new[] { 2f, 2.5f, 3f };
            w.MaxValues = new[] { 20f, 40f, 60f };
            w.RayCastMinDamage = new[] { 8, 12, 16 };
            w.RayCastMaxDamage = new[] { 12, 16, 20 };
            w.RayCastWidth = new[] { 1f, 1.5f, 2f };
            w.RayCastRange = new[] { 60f, 80f, 100f };
            w.RayCastForce = new[] { 200f, 300f, 400f };
            w.RayCastUpwardsForce = new[] { 5f, 10f, 15f };
        }),
        Gun("Snowball Gun", "Lobs a stream of hard-packed snowballs.", w =>
        {
            w.isRaycast = false;
            w.FireRate = new[] { 0.2f, 0.15f, 0.1f };
            w.maxEnergy = 20f;
            w.energyPower = new[] { 2f, 2f, 2f };
            w.energyCooldown = new[] { 4f, 5f, 6f };
            Shots(w, Snowball, 60f);
        }),
        Gun("Launcher", "Homing missiles that burst on impact.", w =>
        {
            w.isRaycast = false;
            w.isAutomatic = false;
            w.FireRate = new[] { 0.8f, 0.6f, 0.4f };
            w.maxEnergy = 30f;
            w.energyPower = new[] { 10f, 10f, 10f };
            w.energyCooldown = new[] { 3f, 4f, 5f };
            w.RayCastWidth = new[] { 3f, 4f, 5f };
            w.RayCastRange = new[] { 80f, 90f, 100f };
            Shots(w, Missile, 5f);
        }),
        Gun("Ice Blade", "A frozen sword that cuts through crowds.", w =>
        {
            w.isMeleeWeapon = true;
            w.HoldType = Weapon.WeaponHandle.Melee;
            w.sendsForce = true;
            w.maxEnergy = 0f;
            w.FireRate = new[] { 0.5f, 0.4f, 0.3f };
            w.RayCastMinDamage = new[] { 12, 16, 20 };
            w.RayCastMaxDamage = new[] { 16, 20, 24 };
            w.RayCastWidth = new[] { 2f, 2.5f, 3f };
            w.RayCastRange = new[] { 6f, 7f, 8f };
            w.RayCastForce = new[] { 300f, 400f, 500f };
            w.RayCastUpwardsForce = new[] { 5f, 10f, 15f };
        }),
        Gun("Wick", "A cursed candle: every hit burns all it has marked.", w =>
        {
            w.isMeleeWeapon = true;
            w.UniqueBehavior = true;
            w.HoldType = Weapon.WeaponHandle.Melee;
            w.maxEnergy = 0f;
            w.FireRate = new[] { 0.4f, 0.35f, 0.3f };
            w.RayCastMinDamage = new[] { 2, 3, 4 };
            w.RayCastMaxDamage = new[] { 3, 4, 5 };
            w.RayCastWidth = new[] { 2f, 2.5f, 3f };
            w.RayCastRange = new[] { 6f, 7f, 8f };
            w.RayCastUpwardsForce = new[] { 0f, 0f, 0f };
        }),
        Gun("Railgun", "Pierces everything in line.", w =>
        {
            w.startLocked = true;
            w.isRaycast = true;
            w.PiercingRayCast = true;
            w.isAutomatic = false;
            w.FireRate = new[] { 1f, 0.8f, 0.6f };
            w.RayCastMinDamage = new[] { 20, 25, 30 };
            w.RayCastMaxDamage = new[] { 25, 30, 35 };
        }),
    };

    static WeaponType Gun(string name, string description, Action<WeaponType> init) => Build.Asset<WeaponType>(name, w =>
    {
        w.WeaponName = name;
        w.WeaponDescription = description;
        w.HoldType = Weapon.WeaponHandle.OneHanded;
        Dressed(w);
        init(w);
    });

    /// <summary>What every weapon shows: icon, equip and shot sounds, the shop's preview mesh and the pickup's model.</summary>
    static WeaponType Dressed(WeaponType w)
    {
        string id = w.name.Replace(" ", "").ToLowerInvariant();
        w.WeaponIcon ??= Build.Sprite("icon_" + id);
        w.Equip = Build.Clip("equip_" + id, 0.3f);
        w.ShootSounds = Enumerable.Range(1, 3).Select(i => Build.Clip("shot_" + id + i, 0.3f)).ToArray();
        w.weaponMaterial = Build.Material("mat_" + id);
        w.WeaponObject = Build.Prefab("wep_" + id, g => Build.Add<MeshFilter>(g, m => m.sharedMesh = new Mesh { name = "mesh_" + id }));
        w.WorldModel = Build.Prefab("world_" + id, g => Build.Add<MeshRenderer>(g, r => r.sharedMaterial = w.weaponMaterial));
        return w;
    }

    static void Shots(WeaponType w, GameObject projectile, float speed)
    {
        w.ProjectileForce = 0f;
        w.Projectiles = new[] { projectile, projectile, projectile };
        w.shootVelocity = new[] { new Vector3(0, 0, speed), new Vector3(0, 0, speed), new Vector3(0, 0, speed) };
    }

    // ---------- the curse weapon ----------

    /// <summary>The WickWeapon that the player prefab carries (MeleeWeapon finds it in the player's children).</summary>
    public static void Curses(WickWeapon w)
    {
        w.trailMaterial = Build.Material("curse_trail");
        w.curseEffects = Enumerable.Range(1, 3).Select(i => Effect("fx_curse" + i, 0f)).ToArray();
        w.CurseSfx = Enumerable.Range(1, 3).Select(i => Build.Clip("curse" + i)).ToArray();
        w.HitSfx = Enumerable.Range(1, 3).Select(i => Build.Clip("curseHit" + i)).ToArray();
        w.curseTime = new[] { 4f, 5f, 6f };
        // One curse at level 1, so a second target hit within curseTime (the ice block, after the crate) shows the cap.
        w.maxCurses = new[] { 1, 2, 3 };
    }

    // ---------- pooled prefabs ----------

    static GameObject snowball, missile, explosion, clouds, deathExplosion;
    public static GameObject Snowball => snowball ??= Projectile("proj_snowball", 6, 9, 2f, null);
    public static GameObject Missile => missile ??= Projectile("proj_missile", 15, 20, 4f, Explosion, m =>
        Build.Add<HomingMissile>(m, h => { h.MaxVelocity = 90f; h.VelocityRate = 3f; h.turn = 6f; }));
    /// <summary>The missile's blast: pushes targets in reach as it is taken from the pool, then goes back.</summary>
    public static GameObject Explosion => explosion ??= Effect("fx_explosion", 1f, e =>
        Build.Add<BulletExplosionForce>(e, b => { b.force = 3000f; b.radius = 12f; b.upwardsModifier = 2f; b.mode = ForceMode.Impulse; }));
    public static GameObject Clouds => clouds ??= Effect("particle_destructibleClouds", 2f);
    public static GameObject DeathExplosion => deathExplosion ??= Effect("fx_deathExplosion", 1.5f);

    static List<GameObject> PoolObjects()
    {
        var list = new List<GameObject> { Snowball, Missile, Explosion, Clouds, DeathExplosion };
        MorePoolObjects(list);
        return list;
    }

    /// <summary>Other scenes' pooled prefabs (enemy projectiles...), added in their own files.</summary>
    static partial void MorePoolObjects(List<GameObject> objects);

    /// <summary>A player projectile: tagged "bullet", a small trigger on a body without gravity.</summary>
    static GameObject Projectile(string name, int min, int max, float lifetime, GameObject hitEffect, Action<GameObject> more = null) => Build.Prefab(name, go =>
    {
        go.tag = "bullet";
        Build.Add<Rigidbody>(go, r => r.useGravity = false);
        Build.Add<BoxCollider>(go, b => { b.isTrigger = true; b.size = new Vector3(1, 1, 1); });
        Build.Add<Bullet>(go, b => { b.minDamage = min; b.maxDamage = max; b.lifetime = lifetime; b.hitEffect = hitEffect; });
        more?.Invoke(go);
    });

    /// <summary>A particle effect; a pooled one goes back to the pool after its time.</summary>
    static GameObject Effect(string name, float time, Action<GameObject> more = null) => Build.Prefab(name, go =>
    {
        Build.Add<ParticleSystem>(go);
        if (time > 0f) Build.Add<TimedDestruction>(go, t => t.time = time);
        more?.Invoke(go);
    });
}
