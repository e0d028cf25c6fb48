/*
 * Describes one weapon as a ScriptableObject asset made from the editor's Create menu, holding
 * display, audio, hold type and firing settings for melee, raycast or projectile use. Most tuning
 * fields are three-element arrays whose defaults rise or fall from entry to entry, such as
 * RayCastRange 100, 200, 300. The class holds no logic, and other code reads these values.
 */
using System;
using UnityEngine;

[CreateAssetMenu(fileName = "WeaponType_Untitled", menuName = "ScriptableObjects/WeaponType", order = 1)]
public class WeaponType : ScriptableObject
{
  [Header("Weapon Info")]
  public string WeaponName;
  public Material weaponMaterial;
  public GameObject WeaponObject;
  public GameObject WorldModel;
  public bool isMeleeWeapon;
  public bool UniqueBehavior;
  public bool startLocked;
  [TextArea]
  public string WeaponDescription;
  [Header("UI")]
  public Sprite WeaponIcon;
  [Header("Audio")]
  public AudioClip Equip;
  [Header("Misc. Visuals")]
  [Range(0.0f, 179f)]
  public int povZoom;
  public bool screenShake;
  [Header("Hold Type")]
  public Weapon.WeaponHandle HoldType;
  [Header("Weapon Animations")]
  public bool gunCockAnim;
  public bool isRaycast;
  [Range(0.0f, 5000f)]
  public float SpreadRate;
  [Header("RayCast Attributes")]
  public bool displayLineRenderer;
  public bool PiercingRayCast;
  public bool sendsForce;
  [Header("Experience / Levels")]
  public float[] MaxValues = new float[3]{ 99f, 199f, 299f };
  public AudioClip[] ShootSounds = new AudioClip[3];
  public float[] gunCockTime = new float[3];
  [Header("Weapon Attributes")]
  public float[] FireRate = new float[3]{ 3f, 2f, 1f };
  public Vector3[] Recoil = new Vector3[3];
  public bool isAutomatic = true;
  [Header("Weapon Heat")]
  [Tooltip("> 0 will apply overheating for the weapon.")]
  public float maxEnergy = 100f;
  [Tooltip("How much power does this weapon use to shoot? Will only work if the maxEnergy is > 0.")]
  public float[] energyPower = new float[3]
  {
    0.5f,
    1f,
    1.5f
  };
  public float[] energyCooldown = new float[3]
  {
    0.5f,
    1f,
    1.5f
  };
  [Header("Projectile Attributes")]
  public float ProjectileForce = 12000f;
  /// <summary>
  /// One projectile prefab slot per entry, empty until it is assigned in the asset.
  /// </summary>
  public GameObject[] Projectiles = new GameObject[3];
  public Vector3[] shootVelocity = new Vector3[3];
  public bool FollowMomentum = true;
  public Color[] lineRendColor = new Color[3];
  public float[] RayCastForce = new float[3]
  {
    1000f,
    2000f,
    3000f
  };
  public float[] RayCastUpwardsForce = new float[3]
  {
    200f,
    300f,
    400f
  };
  /// <summary>
  /// Pairs with RayCastMaxDamage entry by entry, giving default ranges of 5–10, 25–30 and 35–40.
  /// </summary>
  public int[] RayCastMinDamage = new int[3]{ 5, 25, 35 };
  public int[] RayCastMaxDamage = new int[3]{ 10, 30, 40 };
  public float[] RayCastWidth = new float[3]{ 1f, 2f, 3f };
  public float[] RayCastRange = new float[3]
  {
    100f,
    200f,
    300f
  };
}
