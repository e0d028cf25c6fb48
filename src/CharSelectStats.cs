/*
 * Serializable per-character stats, used as selection-screen bar fill amounts.
 */
using UnityEngine;

[System.Serializable]
public class CharSelectStats {
	public float movementStat;
	public float enduranceStat;
	public float hoverskillStat;
}
