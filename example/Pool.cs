// The ObjectPool's prefabs (list 0, the pooled sound player, is added by the pool itself).
using System.Collections.Generic;
using UnityEngine;

public static partial class Common
{
    /// <summary>The weapon bank that the GameManager splits into unlocked and locked weapons.</summary>
    public static List<WeaponType> Weapons => weapons ??= MakeWeapons();
    static List<WeaponType> weapons;

    static List<WeaponType> MakeWeapons() => new List<WeaponType>();

    static List<GameObject> PoolObjects() => new List<GameObject>();
}
