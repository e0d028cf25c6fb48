/*
 * Serializable group of the player's particle effects and the hoverboard spark object, assigned in
 * the inspector.
 */
using UnityEngine;

[System.Serializable]
public class PlayerEffects
{

    [Header("Particle Effects")]
    public ParticleSystem dustcloud;
    public ParticleSystem sprintSweat;
    public ParticleSystem levelUpEffect;
    public ParticleSystem MeleeWepCharged;
    public GameObject HoverboardWindSpark;
}
