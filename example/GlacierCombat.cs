// Scene_GlacierPark's combat part: an ice crate that cracks (DurabilityVisual) and opens a gate when
// broken, a creep that leaves when the player dies, ice spikes that hurt up close, and a HUD hint hidden on death.
// The weapons are the bank's (example/Pool.cs); the summon shop and glyph are the stage base's.
using UnityEngine;
using UnityEngine.Events;

public static partial class Scenes
{
    static partial void GlacierCombat()
    {
        var root = Build.Obj("---Combat").transform;

        var hint = Build.Text("CombatHint", Stage.Interface.transform, "Fire1 attack, 1-4 weapons, hold WeaponSwitch for the wheel");
        Build.Add<HideOnDeath>(hint.gameObject);
        var gateText = Build.Text("GateText", Stage.Interface.transform, "The ice gate is open!").gameObject;
        gateText.SetActive(false);
        var gate = Build.Box("IceGate", root, new Vector3(15, 4, 42), new Vector3(10, 8, 1)).gameObject;

        // North-east, past the glyph: ahead of the player who has walked along the row of pickups.
        var crate = CombatTarget("IceCrate", root, new Vector3(15, 2, 36), new Vector3(4, 4, 4), 100f, Build.Asset<TargetInfo>("IceCrate", i =>
        {
            i.TargetName = "Ice Crate";
            i.targetType = Target.TargetType.Destructible;
            i.Health = 50;
            i.Karma = 1f;
            i.onHurtExperience = 2f;
            i.onDeathExperience = 10f;
            i.SinkOnDeath = true;
            i.DeathExplosion = Common.DeathExplosion;
            i.DestroyDelay = 1.5f;
            i.HurtSound = new[] { Build.Clip("crate_hit01"), Build.Clip("crate_hit02") };
            i.DeathSound = Build.Clip("crate_break", 1f);
        }));
        var ice = Build.Material("ice");
        Build.Add<MeshRenderer>(crate.gameObject, r => r.sharedMaterial = ice);
        Build.Add<DurabilityVisual>(crate.gameObject, d =>
        {
            d.numForDamaged = 30;
            d.numForRubble = 10;
            d.Damaged = Build.Material("ice_cracked");
            d.Rubble = Build.Material("ice_rubble");
        });
        crate.eventOnDeath.AddListener(() => { gate.SetActive(false); gateText.SetActive(true); });

        // Behind the gate: it turns to face the player when hurt, bleeds and bursts on death.
        var creep = CombatTarget("Creep", root, new Vector3(15, 2, 48), new Vector3(3, 4, 3), 50f, Build.Asset<TargetInfo>("Creep", i =>
        {
            i.TargetName = "Snow Creep";
            i.targetType = Target.TargetType.Creep;
            i.Health = 30;
            i.Karma = 2f;
            i.onHurtExperience = 3f;
            i.onDeathExperience = 15f;
            i.FacePlayerOnHurt = true;
            i.bloodSprite = Build.Material("creep_blood");
            i.DeathExplosion = Common.DeathExplosion;
            i.deathMaterial = Build.Material("creep_burst");
            i.HurtSound = new[] { Build.Clip("creep_hurt") };
            i.DeathSound = Build.Clip("creep_death", 1f);
        }));
        creep.TargetModel = Build.Obj("CreepModel", creep.transform);
        creep.targetAnim = Build.Add<Animator>(creep.TargetModel);
        Build.Add<RemoveOnPlayerDeath>(creep.gameObject);

        // South-west, away from the paths: a hazard that hurts the player within 7.5.
        CombatTarget("IceSpikes", root, new Vector3(-20, 1, -30), new Vector3(4, 2, 4), 0f, Build.Asset<TargetInfo>("IceSpikes", i =>
        {
            i.TargetName = "Ice Spikes";
            i.targetType = Target.TargetType.Destructible;
            i.Health = 999;
            i.isHazard = true;
            i.damage = 10;
            i.hasGravity = false;
            i.recievesForce = false;
        }));
    }

    /// <summary>A "target"-tagged box with its Target; a body (no engine gravity: Target pulls it down) when mass is above 0.</summary>
    static Target CombatTarget(string name, Transform root, Vector3 position, Vector3 size, float mass, TargetInfo info)
    {
        var box = Build.Box(name, root, position, size, tag: "target");
        var rb = mass > 0f ? Build.Add<Rigidbody>(box.gameObject, r => { r.mass = mass; r.useGravity = false; r.drag = 2f; }) : null;
        return Build.Add<Target>(box.gameObject, t =>
        {
            t.targetInf = info;
            t.targetCollider = box;
            t.targetRB = rb;
            t.eventOnDeath = new UnityEvent();
        });
    }
}
