using UnityEngine;

/// <summary>
/// One slot of the player's weapons list: the weapon, its level and experience, and its heat.
/// Each weapon keeps its own values, so switching away and back keeps them.
/// </summary>
[System.Serializable]
public class WeaponSpecs
{
    [Header("Weapon Info")]
    public WeaponType weaponInf;
    /// <summary>
    /// Runs from 1 to 3 and indexes the WeaponType's per-level arrays minus one.
    /// </summary>
    public int WeaponLvl = 1;
    public float WeaponExp;

    [Header("Weapon Heat")]
    public float WeaponHeat;
    public bool isOverheating;
}
