/*
 * Runs a cursing melee weapon: ApplyCurse damages already-cursed targets through CurseDmg, then
 * curses the new target with a level-specific effect parented to it and links the effects with
 * trail renderers into a chain. CurseDmg also grants weapon experience and karma and restarts the
 * CurseTimer coroutine, which destroys every curse and clears both lists when it expires. Update
 * refreshes the level and the sound cooldown and prunes dead targets and their curses. Level
 * arrays are read at level minus one.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class WickWeapon : MonoBehaviour
{
  [Header("Player Info")]
  private Player playerInf;
  private MeleeWeapon meleeWepInf;
  private Weapon playerWep;
  private WeaponType weaponInf;
  public Material trailMaterial;
  [Header("Visuals")]
  public GameObject[] curseEffects = new GameObject[3];
  public AudioClip[] CurseSfx = new AudioClip[3];
  public AudioClip[] HitSfx = new AudioClip[3];
  [Header("Audio")]
  public AudioSource aSrc;
  private float nextSound;
  public bool canSound;
  [Header("Weapon Data")]
  public List<Target> targets = new List<Target>();
  public List<Transform> curses = new List<Transform>();
  public float[] curseTime = new float[3];
  public int[] maxCurses = new int[3];
  private int CurrentLevel;

  private void Start()
  {
    this.playerInf = Player.current;
    this.playerWep = this.playerInf.GetComponent<Weapon>();
    this.meleeWepInf = this.playerInf.GetComponent<MeleeWeapon>();
    this.aSrc = this.playerWep.WeaponSounds;
    this.weaponInf = this.meleeWepInf.weaponInf;
  }

  private void Update()
  {
    this.CurrentLevel = this.playerWep.currentWeaponLvl;
    // A single 0.5-second cooldown, set by both the curse and hit sounds, gates this weapon's
    // sounds.
    if (Time.time > this.nextSound)
      this.canSound = true;
    else
      this.canSound = false;
    for (int index = 0; index < this.targets.Count; ++index)
    {
      Target target = this.targets[index];
      if (target.Health == 0 || target == null)
        this.targets.Remove(target);
    }
    for (int index = 0; index < this.curses.Count; ++index)
    {
      Transform curse = this.curses[index];
      if (curse != null && curse.GetComponentInParent<Target>().Health == 0)
        UnityEngine.Object.Destroy(curse.gameObject);
      if (curse == null)
        this.curses.Remove(curse);
    }
  }

  public void ApplyCurse(Target target)
  {
    // Existing curses are damaged before the new target joins, so a target takes no damage on the
    // call that curses it.
    if (this.targets.Count > 0)
      this.CurseDmg();
    // Duplicate targets are ignored, and the cap comes from maxCurses for the current level; a cap
    // of 3 turns away a fourth target while the damage above still applies.
    if (this.targets.Contains(target) || this.curses.Count >= this.maxCurses[this.CurrentLevel - 1])
      return;
    this.targets.Add(target);
    if (this.canSound && target.Health > 0)
    {
      this.aSrc.PlayOneShot(this.CurseSfx[this.playerWep.currentWeaponLvl - 1], 0.55f);
      this.nextSound = Time.time + 0.5f;
    }
    // Each curse after the first gets a trail point 15 units above the previous target and a fixed
    // trail shape, which draws a line back along the chain.
    for (int index = 0; index < this.curses.Count; ++index)
    {
      Transform curse = this.curses[index];
      if (curse != null)
      {
        TrailRenderer trail = curse.GetComponent<TrailRenderer>();
        if (index > 0 && this.curses[index - 1] != null)
        {
          Transform previousTarget = this.targets[index - 1].transform;
          if (previousTarget != null)
            trail.AddPosition(previousTarget.position + new Vector3(0.0f, 15f, 0.0f));
          trail.numCapVertices = 0;
          trail.time = 0.3f;
          trail.startWidth = 5f;
          trail.endWidth = 2f;
        }
      }
    }
    Vector3 position = new Vector3(target.transform.position.x, target.transform.position.y + 15f, target.transform.position.z);
    // Parented to the target so the effect follows it, and index CurrentLevel - 1 picks this
    // level's prefab.
    GameObject curseObj = UnityEngine.Object.Instantiate<GameObject>(this.curseEffects[this.CurrentLevel - 1], position, Quaternion.identity, target.transform);
    curseObj.AddComponent<TrailRenderer>().material = this.trailMaterial;
    this.curses.Add(curseObj.transform);
    // CurseTimer is the only coroutine started here, so this cancels the pending expiry and
    // restarts it at full length.
    this.StopAllCoroutines();
    this.StartCoroutine("CurseTimer", this.curseTime[this.CurrentLevel - 1]);
  }

  private IEnumerator CurseTimer(float time)
  {
    yield return new WaitForSeconds(time);
    foreach (Transform curse in this.curses)
    {
      if (curse != null)
      {
        UnityEngine.Object.Destroy(curse.gameObject);
      }
    }
    // Both lists are emptied together, which ends the chain so the next ApplyCurse starts fresh.
    this.curses.Clear();
    this.targets.Clear();
  }

  private void CurseDmg()
  {
    if (this.canSound)
    {
      ObjectPool.PlaySound(this.HitSfx[this.playerWep.currentWeaponLvl - 1], 0.6f);
      this.nextSound = Time.time + 0.5f;
    }
    if (this.targets.Count > 0)
    {
      this.StopAllCoroutines();
      this.StartCoroutine("CurseTimer", this.curseTime[this.CurrentLevel - 1]);
    }
    foreach (Target target in this.targets)
    {
      if (target != null)
      {
        target.RecieveDamage(5, true);
        target.RecieveUpwardsForce(100f);
      }
    }
    foreach (Transform curse in this.curses)
    {
      if (curse != null)
      {
        curse.GetComponent<ParticleSystem>().Play();
        // Experience and karma are granted per live curse, not per target: three curses give up to
        // 7.5 experience and 1.5 karma per call.
        if (this.playerWep.weapons[this.playerWep.currentWeapon].WeaponExp < this.playerWep.MaxExp)
          this.playerWep.GainExp(2.5f);
        this.playerInf.GainKarma(0.5f);
      }
    }
    // Adds another trail point on each curse toward the curse before it, 15 units up, which
    // refreshes the linking lines.
    for (int index = 0; index < this.curses.Count; ++index)
    {
      Transform curse = this.curses[index];
      if (index > 0 && this.curses[index - 1] != null)
      {
        Transform previousCurse = this.curses[index - 1].transform;
        if (previousCurse != null && curse != null)
          curse.GetComponent<TrailRenderer>().AddPosition(previousCurse.position + new Vector3(0.0f, 15f, 0.0f));
      }
    }
  }
}
