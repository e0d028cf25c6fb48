/*
 * Asset with shared settings for one kind of target, read by Target. Awake uses the NavMesh, shake
 * and blood fields. Start copies health, damage, experience and karma into the instance, so combat
 * changes don't touch the asset. Death and hurt handling read the rest directly.
 */
using UnityEngine;

/// <summary>
/// This is initialized as an asset within Unity to pass specific information as desired for generic target spawning.
/// </summary>

[CreateAssetMenu(fileName = "New Target", menuName = "ScriptableObjects/Target", order = 1)]
public class TargetInfo : ScriptableObject
{
    [Header("Target Info")]
    public string TargetName;
    [TextArea]
    public string TargetDescription;
    /// <summary>
    /// CameraCollision ignores linecast hits on "target"-tagged colliders whose parent Target has
    /// this set.
    /// </summary>
    public bool ignoreCamCollision;
    /// <summary>
    /// Sets notoriety per hit (Citizen 0.2, Cop 0.4, Destructible 0.3, Creep 0.1) and per kill (2,
    /// 5, 3, 1), plus which kill counter goes up.
    /// </summary>
    public Target.TargetType targetType;

    [Header("Audio")]
    ///<summary> What sound does this NPC play when getting in a state of alert?</summary>
    public AudioClip sighted;
    public AudioClip footStep;
    public AudioClip thud;
    public AudioClip DeathSound;
    /// <summary>
    /// One clip is picked at random at volume 0.18, at most once per 0.1 seconds; an empty array
    /// plays nothing.
    /// </summary>
    public AudioClip[] HurtSound;

    [Header("Blood FX")]
    public Material bloodSprite;
    [Tooltip("Generally used for destructibles.")]
    public bool SinkOnDeath;

    public GameObject DeathExplosion;
    [Tooltip("If left null, use the target's material if the target model is tied to the parent component.")]
    public Material deathMaterial;

    [Header("Attributes")]
    public bool isInvulnerable;
    public bool FacePlayerOnHurt;

    [Header("Hazard/Damage Attributes")]
    public int damage;
    [Tooltip("Hurt player on touch no matter what. Typical for spikes or lava, for example.")]
    public bool isHazard;
    public Player.KnockbackTypes knockbackFlag;
    public bool piercesArmor;

    public bool applyNavMeshObstacle = true;
    //Blood Particle Info
    public float bloodDuration = 0.9f;
    public float bloodSpriteSize = 1.5f;
    public float bloodRadiusScale = 15.5f;
    public float bloodStartSpeed = 6f;
    public float bloodSimulationSpeed = 2.3f;
    public float bloodGravity = 2.4f;
    public float bloodEmissionRate = 60f;

    
    [Header("Shake FX")]
    [Tooltip("If > 0, the object shake component will be applied to the NPC.")]
    public float shakeIntensity = 0.05f;
    [Tooltip("How hard will the NPC shake while dying? Typical use for destructibles.")]
    public float deathIntensity = 0.08f;

    [Header("Death Visuals")]
    public bool disableColliderOnDeath = true;
    public float DestroyDelay = 0.1f;

    [Header("Gravity")]
    public bool hasGravity = true;
    public bool recievesForce = true;
    /// <summary>
    /// Ungrounded bodies accelerate at -23.81 × 15 = -357.15 units/s².
    /// </summary>
    public float GravityScale = 15f;

    [Header("Stats")]
    [Tooltip("How strong is this target?")]
    [Range(1, 3)]
    public int level = 1;
    public int Health = 50;
    public float onHurtExperience = 1f;
    public float onDeathExperience = 5f;
    /// <summary>
    /// Added on each player hit. A kill adds Karma + 5 while the player's karma is below its
    /// maximum.
    /// </summary>
    public float Karma = 0.5f;
}
