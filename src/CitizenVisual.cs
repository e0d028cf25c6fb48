/*
 * Asset holding a citizen's smarts type and its per-direction sprite frames for idle, running and
 * hurt, which CitizenBehavior.SpriteSet copies into the animator.
 */
using UnityEngine;

[CreateAssetMenu(fileName = "citizenVis_", menuName = "ScriptableObjects/CitizenSprite", order = 1)]
public class CitizenVisual : ScriptableObject
{
    public CitizenBehavior.CitizenSmarts citizenType;

    [Header("Idle Sprites")]
    public Sprite[] idleAway; 
    public Sprite[] idleRight; 
    public Sprite[] idleTowards; 
    public Sprite[] idleLeft;
    
    [Header("Running Sprites")]
    public Sprite[] runningAway; 
    public Sprite[] runningRight; 
    public Sprite[] runningTowards; 
    public Sprite[] runningLeft;
    
    [Header("Hurt Sprites")]
    public Sprite[] hurting;
    /// <summary>
    /// One rate per animation slot: idle, running, hurt.
    /// </summary>
    public float[] animRate = new float[3] { 3, 3, 3};
}
