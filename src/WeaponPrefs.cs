/*
 * Serializable record of locked and unlocked weapon types, plus a WeaponsBank list that starts
 * empty.
 */
using System.Collections.Generic;
[System.Serializable]
public class WeaponPrefs
{
	public List<WeaponType> lockedWeapons;

	public List<WeaponType> unlockedWeapons;

	public List<WeaponType> WeaponsBank = new List<WeaponType>();
}
