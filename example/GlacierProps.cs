// Scene_GlacierPark's movement props: the grind rail and the node rail, the camera's billboard and
// wall and the stage props, each on its own spot of the floor, away from the spawn.
using System.Collections.Generic;
using PathCreation;
using UnityEngine;
using UnityEngine.Events;

public static partial class Scenes
{
    static partial void GlacierProps()
    {
        var root = Build.Obj("---Props").transform;
        GrindRail(root);
        NodeRail(root);
        CameraProps(root);
        Pads(root);
        Platforms(root);
        Decor(root);
    }

    /// <summary>
    /// A grind rail (tagged grindRail, its path built from the waypoints) running toward -z from (370, 0, -60),
    /// with chimes on two waypoints and the grindRail_end trigger at its last point. Its start trigger is wide
    /// across z so that a board ridden from the spawn at yaw 99 meets it.
    /// </summary>
    static void GrindRail(Transform root)
    {
        var rail = Build.Obj("GrindRail", root, new Vector3(370, 0, -60), "grindRail");
        Build.Add<BoxCollider>(rail, b => { b.isTrigger = true; b.center = new Vector3(0, 4, 0); b.size = new Vector3(8, 8, 30); });
        var line = Build.Add<LineRenderer>(rail);
        var points = new[] { new Vector3(0, 4, 0), new Vector3(0, 5, -60), new Vector3(-20, 6, -120), new Vector3(-40, 5, -200) };
        var waypoints = new Transform[points.Length];
        for (int i = 0; i < points.Length; i++) waypoints[i] = Build.Obj("Waypoint" + i, rail.transform, points[i]).transform;
        Build.Add<BezierPathGenerator>(rail, g => { g.waypoints = waypoints; g.setPoints = new List<Vector3>(); g.controlSpacing = 0.3f; });
        var chime = Build.Clip("rail_chime");
        var emitters = new PlaySoundOnCollide[2];
        for (int i = 0; i < 2; i++)
        {
            var box = Build.Box("RailChime" + i, rail.transform, points[i + 1], new Vector3(6, 6, 6), true);
            emitters[i] = Build.Add<PlaySoundOnCollide>(box.gameObject, s => s.clip = chime);
        }
        Build.Box("RailEnd", rail.transform, points[3], new Vector3(8, 8, 8), true, "grindRail_end");
        Build.Add<HoverGrinder>(rail, h => { h.endOfPathInstruction = EndOfPathInstruction.Stop; h.soundEmitter = emitters; h.lineRend = line; });
    }

    /// <summary>A Rail of four nodes after its own root, turned to run toward -z; its trigger at the root hands the player to Mover.</summary>
    static void NodeRail(Transform root)
    {
        var rail = Build.Obj("NodeRail", root, new Vector3(380, 2.5f, 100));
        rail.transform.rotation = Quaternion.Euler(0, 180, 0);
        Build.Add<BoxCollider>(rail, b => { b.isTrigger = true; b.size = new Vector3(6, 6, 6); });
        var nodes = new[] { new Vector3(0, 1, 10), new Vector3(0, 3, 30), new Vector3(0, 3, 50), new Vector3(0, 1, 70) };
        for (int i = 0; i < nodes.Length; i++) Build.Obj("Node" + i, rail.transform, nodes[i]);
        Build.Add<Rail>(rail);
    }

    /// <summary>A spot for the camera test, a wall 10 behind it (the camera looks along +z from behind), and a billboard.</summary>
    static void CameraProps(Transform root)
    {
        Build.Obj("CameraSpot", root, new Vector3(150, 2.5f, -220));
        Build.Box("CameraWall", root, new Vector3(150, 10, -231), new Vector3(40, 20, 2));
        Build.Add<Billboard>(Build.Obj("Billboard", root, new Vector3(175, 4, -220)));
    }

    /// <summary>The pads and fields in a row along +x from the spawn (z = 0), 40 apart, ending at the end of track.</summary>
    static void Pads(Transform root)
    {
        var jump = Build.Box("JumpPad", root, new Vector3(80, 1, 0), new Vector3(6, 2, 6), true);
        Build.Add<JumpPad>(jump.gameObject, j => { j.JumpPadSfx = Build.Clip("jumppad"); j.Velocity = 100; });

        var speed = Build.Box("SpeedPad", root, new Vector3(120, 1, 0), new Vector3(6, 2, 6), true);
        var burst = Build.Prefab("SpeedBurst", g => Build.Add<ParticleSystem>(g));
        Build.Add<SpeedPad>(speed.gameObject, s => s.BurstTrigger = burst);

        var field = Build.Box("DamageField", root, new Vector3(160, 2, 0), new Vector3(8, 4, 8), true);
        Build.Add<DamageField>(field.gameObject, d => d.damage = 10);

        var pickup = Build.Obj("HealthPickup", root, new Vector3(200, 1, 0));
        var visual = Build.Obj("PickupVisual", pickup.transform);
        Build.Add<MeshRenderer>(visual);
        var anim = Build.Add<Animator>(pickup);
        Build.Add<PlayerStatPickup>(pickup, p =>
        {
            p.pickUpVisual = visual;
            p.pickupAnim = anim;
            p.pickupSFX = Build.Clip("pickup_health");
            p.health = 20;
            p.armor = 10;
            p.canRespawn = true;
            p.respawnTime = 5;
        });

        // Entering opens the gate; 2.2 s later the timer event closes it; 5 s after that the trigger works again.
        var gate = Build.Box("EventGate", root, new Vector3(240, 4, 12), new Vector3(10, 8, 1)).gameObject;
        var trigger = Build.Box("EventTrigger", root, new Vector3(240, 2, 0), new Vector3(8, 4, 8), true);
        var fieldAnim = Build.Anim("TriggerField", trigger.transform);
        Build.Add<EventTrigger>(trigger.gameObject, e =>
        {
            e.initialEvent = new UnityEvent();
            e.initialEvent.AddListener(() => gate.SetActive(false));
            e.timerEvent = new UnityEvent();
            e.timerEvent.AddListener(() => gate.SetActive(true));
            e.refreshTrigger = true;
            e.triggerFieldAnim = fieldAnim;
        });

        // A pressure plate flush with the floor, so the player walks onto it.
        var button = Build.Box("Switch", root, new Vector3(280, -0.25f, 0), new Vector3(4, 0.5f, 4));
        Build.Add<Animator>(button.gameObject);
        Build.Add<Switch>(button.gameObject);

        var end = Build.Box("EndOfTrack", root, new Vector3(360, 3, 0), new Vector3(10, 6, 10), true);
        var win = Build.Particles("WinGFX", end.transform).gameObject;
        win.SetActive(false);
        Build.Add<EndOfTrack>(end.gameObject, e => e.WinGFX = win);
    }

    /// <summary>The z = -140 row: the moving platform, the kill trigger with a block to push in, and the crate with a loose ball.</summary>
    static void Platforms(Transform root)
    {
        // The platform rides a path from x = 100 to 140 and back; its trigger above the top carries the player.
        var path = Build.Add<PathCreator>(Build.Obj("PlatformPath", root, new Vector3(100, 0.5f, -140)));
        path.bezierPath = new BezierPath(new[] { Vector3.zero, new Vector3(40, 0, 0) });
        var platform = Build.Obj("MovingPlatform", root, new Vector3(100, 0.5f, -140));
        Build.Add<BoxCollider>(platform, b => b.size = new Vector3(10, 1, 10));
        Build.Add<BoxCollider>(platform, b => { b.isTrigger = true; b.center = new Vector3(0, 2, 0); b.size = new Vector3(10, 3, 10); });
        Build.Add<MovingPlatform>(platform);
        Build.Add<PathFollower>(platform, f => { f.pathCreator = path; f.speed = 5; f.endInstruction = EndOfPathInstruction.Reverse; });

        // Kinematic so that targets without a body still meet it.
        var kill = Build.Box("KillTrigger", root, new Vector3(200, 3, -140), new Vector3(10, 6, 10), true);
        Build.Add<Rigidbody>(kill.gameObject, r => { r.isKinematic = true; r.useGravity = false; });
        Build.Add<KillTrigger>(kill.gameObject);
        // A loose block just south of it: a hit from the south pushes it in, and the trigger removes it.
        CombatTarget("SnowBlock", root, new Vector3(200, 2, -150), new Vector3(4, 4, 4), 20f, Build.Asset<TargetInfo>("SnowBlock", i =>
        {
            i.TargetName = "Snow Block";
            i.targetType = Target.TargetType.Destructible;
            i.HurtSound = new[] { Build.Clip("snow_hit") };
        }));

        // The ball inside the crate falls to the floor instead of being pushed out of the crate.
        var crate = Build.Box("Crate", root, new Vector3(240, 2, -140), new Vector3(4, 4, 4));
        var ball = Build.Box("Ball", crate.transform, Vector3.zero, Vector3.one);
        Build.Add<Rigidbody>(ball.gameObject);
        Build.Add<IgnoreChildsCollision>(crate.gameObject);
    }

    /// <summary>Things that turn, follow, fly, hide or go away on their own.</summary>
    static void Decor(Transform root)
    {
        Build.Add<RotateObject>(Build.Obj("SpinningSign", root, new Vector3(250, 5, -220)), r => r.rotY = 10);
        Build.Add<RotateSky>(Build.Obj("Sky", root));
        Build.Add<PositionSet>(Build.Obj("PlayerMarker", root), p => { p.SetToPlayer = true; p.positionAdjust = new Vector3(0, 6, 0); });
        var shard = Build.Obj("ExpShard", root, new Vector3(60, 6, 0));
        Build.Add<ExpShard>(shard);
        Build.Add<TimedDestruction>(shard, t => t.time = 3);
        Build.Add<EditorObj>(Build.Obj("EditorGizmo", root, new Vector3(0, 1, 10)));
        var hidden = Build.Box("HiddenWall", root, new Vector3(300, 3, -220), new Vector3(10, 6, 1)).gameObject;
        Build.Add<MeshRenderer>(hidden);
        Build.Add<RemoveMeshAtStart>(hidden);
    }
}
