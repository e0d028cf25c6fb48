// The ObjectPool's prefabs (list 0, the pooled sound player, is added by the pool itself).
using System.Collections.Generic;
using UnityEngine;

public static partial class Common
{
    /// <summary>The weapon bank that the GameManager splits into unlocked and locked weapons.</summary>
    public static List<WeaponType> Weapons => weapons ??= MakeWeapons();
    static List<WeaponType> weapons;

    static List<WeaponType> MakeWeapons() => new List<WeaponType> { Stage.MakeFists(), Placeholder() };

    // Stand-in gun so the summon shop has a weapon to offer until the combat part fills the bank.
    static WeaponType Placeholder() => Build.Asset<WeaponType>("Blaster", w =>
    {
        w.WeaponName = "Blaster";
        w.WeaponDescription = "A placeholder gun.";
        w.WeaponIcon = Build.Sprite("icon_blaster");
        w.WeaponObject = Build.Prefab("Blaster", g => Build.Add<MeshFilter>(g, m => m.sharedMesh = new Mesh { name = "Blaster" }));
        w.WorldModel = Build.Prefab("Blaster_world", g => Build.Add<MeshRenderer>(g));
        w.isRaycast = true;
    });

    static List<GameObject> PoolObjects() => new List<GameObject>();
}
