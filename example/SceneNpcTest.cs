// Scene_NpcTest (stage 2, the city): the stage base, then the enemies, the citizens with their phone booth,
// the traffic (car spawner, car prefabs, two paths under "---Instantiated") and the police fortress.
using System.Collections.Generic;
using System.Linq;
using PathCreation;
using UnityEngine;
using UnityEngine.AI;
using UnityEngine.Events;

public static partial class Scenes
{
    static partial void NpcTest()
    {
        Stage.Base(Build.Asset<StageInfo>("StageInfo_City", s =>
        {
            s.StageName = "Central City";
            s.StageLogo = Build.Sprite("logo_city");
            s.KarmaNeeded = 150f;
            s.FallReset = -30;
            // A countdown stage: whole seconds from 65 once the first hit starts the session.
            s.isCountDown = true;
            s.stageTime = 65f;
        }));
        // A gun lying at the spawn, so the player is armed as soon as slot 1 is picked (key 1).
        var gun = Common.Weapons.First(w => w.HoldType != Weapon.WeaponHandle.Fists);
        var pickup = Build.Obj("CityWeaponPickup", null, new Vector3(0, 1, 2));
        Build.Add<BoxCollider>(pickup, b => b.size = new Vector3(2, 2, 2));
        Build.Add<WeaponPickup>(pickup, p => { p.weaponInf = gun; p.pickupRB = Build.Add<Rigidbody>(pickup); });
        var instantiated = Build.Obj("---Instantiated").transform;
        var copInfo = CityInfo("Cop", Target.TargetType.Cop, 40, 2);
        CityEnemies(copInfo);
        Stage.Manager.phoneBooths = new[] { CityCitizens() };
        CityTraffic(instantiated);
        CityPolice(copInfo);
    }

    static TargetInfo CityInfo(string name, Target.TargetType type, int health, int damage) => Build.Asset<TargetInfo>("info_" + name, i =>
    {
        i.TargetName = name;
        i.targetType = type;
        i.Health = health;
        i.damage = damage;
        i.applyNavMeshObstacle = false;
        i.sighted = Build.Clip(name + "_sighted");
        i.HurtSound = new[] { Build.Clip(name + "_hurt") };
        i.DeathSound = Build.Clip(name + "_death");
    });

    /// <summary>An NPC body standing on the floor: box collider, kinematic rigidbody, NavMeshAgent, model with Animator, Target.</summary>
    static Target CityBody(GameObject go, TargetInfo info)
    {
        var col = Build.Add<BoxCollider>(go, b => b.size = new Vector3(2, 4, 2));
        var rb = Build.Add<Rigidbody>(go, r => { r.isKinematic = true; r.drag = 8f; });
        var agent = Build.Add<NavMeshAgent>(go);
        var model = Build.Obj("model", go.transform);
        var anim = Build.Add<Animator>(model);
        return Build.Add<Target>(go, t =>
        {
            t.targetInf = info;
            t.targetCollider = col;
            t.targetRB = rb;
            t.targetAgent = agent;
            t.TargetModel = model;
            t.targetAnim = anim;
            t.eventOnDeath = new UnityEvent();
        });
    }

    /// <summary>Enemies are tagged "target", as the weapons' casts look for.</summary>
    static Target CityNpc(string name, Transform parent, Vector3 ground, TargetInfo info, string tag = "target") =>
        CityBody(Build.Obj(name, parent, ground + new Vector3(0, 2, 0), tag), info);

    /// <summary>A trigger tagged "target" inside a body whose own tag other scripts read (citizens, cars), for the weapons' casts.</summary>
    static void CityHitbox(Transform parent, Vector3 size) => Build.Box("Hitbox", parent, Vector3.zero, size, trigger: true, tag: "target");

    /// <summary>A follower that hands its body to physics only within 30 units, so patrols and nav chases run until then.</summary>
    static TargetFollowerAI CityFollower(Target t, TargetMover mov, params Transform[] waypoints) =>
        Build.Add<TargetFollowerAI>(t.gameObject, a => { a.targetMov = mov; a.navSwitchRadius = 30f; a.waypoints = waypoints; });

    static Transform CityPoint(string name, Transform parent, Vector3 position) => Build.Add<WayPoint>(Build.Obj(name, parent, position)).transform;

    static Sprite[] CitySprites(string name) => new[] { Build.Sprite(name + "_0"), Build.Sprite(name + "_1") };

    // ---------- enemies ----------

    /// <summary>A patrolling thug, a shooter, a gotchem, a turret and a wanderer around the spawn; a cop patrols far off.</summary>
    static void CityEnemies(TargetInfo copInfo)
    {
        var root = Build.Obj("Enemies").transform;

        // The thug's second waypoint lies inside its radius of the spawn, so its patrol finds the player.
        var thug = CityNpc("Thug", root, new Vector3(-60, 0, 80), CityInfo("Thug", Target.TargetType.Creep, 40, 2));
        CityFollower(thug, new TargetMover { radius = 45f, aggroRadius = 55f },
            CityPoint("ThugPoint0", root, new Vector3(-60, 0, 80)), CityPoint("ThugPoint1", root, new Vector3(-20, 0, 30)));

        // The cop patrols out of reach and hunts once the wanted level is fair (1).
        var cop = CityNpc("Cop", root, new Vector3(150, 0, 150), copInfo);
        CityFollower(cop, new TargetMover { radius = 45f, aggroRadius = 55f, notorietyToHunt = NotorietyManager.NotorietySet.fair },
            CityPoint("CopPoint0", root, new Vector3(150, 0, 150)), CityPoint("CopPoint1", root, new Vector3(150, 0, 90)));

        // The shooter walks up to 30 units and fires bursts from its torso's gun end.
        var shooter = CityNpc("Shooter", root, new Vector3(50, 0, 50), CityInfo("Shooter", Target.TargetType.Creep, 40, 2));
        var ai = CityFollower(shooter, new TargetMover { radius = 75f, aggroRadius = 85f, stoppingPointRadius = 15f });
        ai.disableRBFollow = true;
        var torso = Build.Obj("Torso", shooter.transform);
        var gunEnd = Build.Obj("GunEnd", torso.transform, new Vector3(0, 0, 4));
        Build.Add<ShooterBehavior>(shooter.gameObject, s =>
        {
            s.Torso = torso.transform;
            s.gunEnd = gunEnd.transform;
            s.muzzleFlash = Build.Particles("MuzzleFlash", gunEnd.transform);
            s.aSrc = Build.Source(shooter.gameObject);
            s.shootSFX = Build.Clip("shooter_shot", 0.2f);
            s.projectile = Common.EnemyProjectile;
            s.maxShots = 6;
            s.strafeVelocity = 2f;
            s.strafeLength = 0.3f;
        });

        // The gotchem closes in and lunges from 20 units.
        var gotchem = CityNpc("Gotchem", root, new Vector3(-50, 0, -30), CityInfo("Gotchem", Target.TargetType.Creep, 40, 3));
        CityFollower(gotchem, new TargetMover { radius = 70f, aggroRadius = 80f, stoppingPointRadius = 20f, jumpVelocity = 20f });
        var sparks = Build.Particles("GotchemSparks", gotchem.transform);
        Build.Add<GotchemBehavior>(gotchem.gameObject, g =>
        {
            g.timeBeforeLunge = 0.4f;
            g.targetAnim = gotchem.targetAnim;
            g.gotchemSparks = sparks;
            g.sparkSFX = Build.Add<AudioSource>(sparks.gameObject, a => { a.playOnAwake = false; a.clip = Build.Clip("gotchem_spark", 1f); a.loop = true; });
            g.chargeSFX = Build.Clip("gotchem_charge");
            g.lungeSFX = Build.Clip("gotchem_lunge");
        });

        // The turret: a spinning head (the target's spin) with a barrel and gun end.
        var turret = Build.Obj("Turret", root, new Vector3(40, 2, -30), "target");
        var head = Build.Obj("TurretHead", turret.transform, new Vector3(0, 1, 0));
        var barrel = Build.Obj("TurretBarrel", head.transform);
        var turretEnd = Build.Obj("GunEnd", barrel.transform, new Vector3(-3, 0, 0));
        var turretCol = Build.Add<BoxCollider>(turret, b => b.size = new Vector3(3, 4, 3));
        Build.Add<Target>(turret, t =>
        {
            t.targetInf = CityInfo("Turret", Target.TargetType.Creep, 60, 2);
            t.targetInf.hasGravity = false;
            t.targetCollider = turretCol;
            t.TargetModel = head;
            t.targetSpin = Build.Add<RotateObject>(head, r => r.rotY = 4f);
            t.eventOnDeath = new UnityEvent();
        });
        Build.Add<TurretBehavior>(turret, b =>
        {
            b.turretBarrel = barrel.transform;
            b.gunEnd = turretEnd.transform;
            b.projectile = Common.EnemyProjectile;
            b.turretAnim = Build.Add<Animator>(head);
            b.Radius = 55f;
            b.timeBetweenShots = 1.2f;
            b.maxProjectiles = 10;
            b.chargeTime = 1f;
            b.muzzleFlash = Build.Particles("MuzzleFlash", turretEnd.transform);
            b.aSrc = Build.Source(turret);
            b.shootSFX = Build.Clip("turret_shot", 0.2f);
            b.searchSFX = Build.Clip("turret_search", 1f);
        });

        // The wanderer walks along its model's back and turns now and then.
        var wanderer = Build.Obj("Wanderer", root, new Vector3(-80, 2, -80), "target");
        var wanderModel = Build.Obj("model", wanderer.transform);
        Build.Add<BoxCollider>(wanderer, b => b.size = new Vector3(2, 4, 2));
        Build.Add<Animator>(wanderer);
        Build.Add<Target>(wanderer, t =>
        {
            t.targetInf = CityInfo("Wanderer", Target.TargetType.Creep, 30, 1);
            t.TargetModel = wanderModel;
            t.eventOnDeath = new UnityEvent();
        });
        Build.Add<WanderAI>(wanderer);
    }

    // ---------- citizens and the phone booth ----------

    /// <summary>
    /// A smart citizen south-east and a stupid one south-west of the spawn, 60 apart, each walking between its own three
    /// waypoints out of the other's and the spawn's reach; two safe points, and the phone booth (returned).
    /// </summary>
    static Transform CityCitizens()
    {
        var root = Build.Obj("Citizens").transform;
        var info = CityInfo("Citizen", Target.TargetType.Citizen, 20, 0);
        var safe = new[] { CityPoint("SafePoint0", root, new Vector3(-80, 0, -120)), CityPoint("SafePoint1", root, new Vector3(80, 0, -120)) };
        CityCitizen("Citizen_Smart", root, new Vector3(30, 0, -20), info, CityLook("smart", CitizenBehavior.CitizenSmarts.smart), safe);
        CityCitizen("Citizen_Stupid", root, new Vector3(-30, 0, -20), info, CityLook("stupid", CitizenBehavior.CitizenSmarts.stupid), safe);

        var booth = Build.Obj("PhoneBooth", root, new Vector3(40, 0, -40));
        var effect = Build.Particles("BoothEffect", booth.transform);
        var alert = Build.Clip("booth_alert", 2f);
        Build.Add<PhoneBooth>(booth, b =>
        {
            b.maxIssue = 100f;
            b.issueRate = 2f;
            b.citizenUsers = new List<GameObject>();
            b.aSrc = Build.Add<AudioSource>(booth, a => { a.playOnAwake = false; a.clip = alert; });
            b.boothPhases = new[] { Build.Clip("booth_ring"), Build.Clip("booth_medium"), Build.Clip("booth_max") };
            b.boothAlertLoop = alert;
            b.boothEffect = effect;
        });
        return booth.transform;
    }

    static CitizenVisual CityLook(string name, CitizenBehavior.CitizenSmarts type) => Build.Asset<CitizenVisual>("citizenVis_" + name, v =>
    {
        v.citizenType = type;
        v.idleAway = CitySprites(name + "_idleAway");
        v.idleRight = CitySprites(name + "_idleRight");
        v.idleTowards = CitySprites(name + "_idleTowards");
        v.idleLeft = CitySprites(name + "_idleLeft");
        v.runningAway = CitySprites(name + "_runAway");
        v.runningRight = CitySprites(name + "_runRight");
        v.runningTowards = CitySprites(name + "_runTowards");
        v.runningLeft = CitySprites(name + "_runLeft");
        v.hurting = CitySprites(name + "_hurt");
    });

    /// <summary>
    /// A citizen: the NPC body tagged "citizen", its sprite (billboard and spin) turned by a SpriteAlignmentAnimator
    /// on the body, a shadow and a call icon. The animator's three slots (idle, running, hurt) hold the look's sprites.
    /// It walks between three waypoints within 6 of its ground and fears the player's weapon within 25.
    /// </summary>
    static void CityCitizen(string name, Transform parent, Vector3 ground, TargetInfo info, CitizenVisual look, Transform[] safe)
    {
        var ways = new[] { new Vector3(-6, 0, 4), new Vector3(6, 0, 4), new Vector3(0, 0, -6) }
            .Select((p, i) => CityPoint(name + "_WayPoint" + i, parent, ground + p)).ToArray();
        var t = CityNpc(name, parent, ground, info, "citizen");
        var go = t.gameObject;
        CityHitbox(go.transform, new Vector3(1.8f, 3.8f, 1.8f));
        var sprite = t.TargetModel;
        var rend = Build.Add<SpriteRenderer>(sprite);
        t.targetBill_B = Build.Add<Billboard>(sprite);
        t.targetSpin = Build.Add<RotateObject>(sprite);
        var anim = Build.Add<SpriteAlignmentAnimator>(go, a =>
        {
            a.target = rend;
            a.animations = new[]
            {
                new SpriteMatrix { away = look.idleAway, right = look.idleRight, towards = look.idleTowards, left = look.idleLeft },
                new SpriteMatrix { away = look.runningAway, right = look.runningRight, towards = look.runningTowards, left = look.runningLeft },
                new SpriteMatrix { away = look.hurting, right = look.hurting, towards = look.hurting, left = look.hurting },
            };
        });
        var shadow = Build.Obj("shadow", go.transform, new Vector3(0, -2, 0));
        var callIcon = Build.Obj("callIcon", go.transform, new Vector3(0, 3, 0));
        callIcon.SetActive(false);
        Build.Add<CitizenBehavior>(go, c =>
        {
            c.target = t;
            c.citizenSprite = look;
            c.spriteRend = rend;
            c.spriteAnim = anim;
            c.shadow = shadow;
            c.callIcon = callIcon;
            c.WayPoints = ways;
            c.SafePoints = safe;
            c.radius = 25f;
        });
    }

    // ---------- traffic ----------

    /// <summary>
    /// The car spawner with two car prefabs and two straight roads under "---Instantiated" (a car at the end starts
    /// over); road A comes at the spawn's face.
    /// </summary>
    static void CityTraffic(Transform instantiated)
    {
        var pathA = CityPath("Path_A", instantiated, new Vector3(0, 1, 150), new Vector3(0, 1, -150));
        var pathB = CityPath("Path_B", instantiated, new Vector3(-150, 1, -120), new Vector3(150, 1, -120));
        var info = CityInfo("Car", Target.TargetType.Destructible, 320, 0);
        var cars = new[] { CityCar("Car_Sedan", info), CityCar("Car_Van", info) };
        Build.Add<CarSpawner>(Build.Obj("CarSpawner", null, new Vector3(0, 1, 150)), s =>
        {
            s.InstantiateParent = instantiated;
            s.carsToSpawn = cars;
            s.paths = new[] { pathA, pathB };
            // A car every 1 to 2 s.
            s.MinSpawnRate = 1f;
            s.MaxSpawnRate = 2f;
            s.MaxCars = 3;
        });
    }

    static PathCreator CityPath(string name, Transform parent, params Vector3[] points) =>
        Build.Add<PathCreator>(Build.Obj(name, parent), p => p.bezierPath = new BezierPath(points, false, PathSpace.xyz));

    /// <summary>
    /// A car: box collider (off while on its path), hitbox, rigidbody, path follower turning its view model, four
    /// wheels, a sight facing ahead, a horn.
    /// </summary>
    static GameObject CityCar(string name, TargetInfo info) => Build.Prefab(name, go =>
    {
        var col = Build.Add<BoxCollider>(go, b => b.size = new Vector3(4, 2, 4));
        CityHitbox(go.transform, new Vector3(4, 1.8f, 4));
        // A car's weight and drag: a hit dents it and nudges it off its path, but does not throw it off the map.
        var rb = Build.Add<Rigidbody>(go, r => { r.mass = 1000f; r.drag = 1f; });
        var view = Build.Obj("ViewModel", go.transform);
        Build.Add<MeshRenderer>(view);
        // CarBehavior looks along the sight's right axis: turned -90 degrees, that is the view model's forward.
        var sight = Build.Obj("CarSight", view.transform);
        sight.transform.localRotation = Quaternion.Euler(0, -90, 0);
        var wheels = new[] { new Vector3(-2, -1, 2), new Vector3(2, -1, 2), new Vector3(-2, -1, -2), new Vector3(2, -1, -2) }
            .Select((p, i) => Build.Add<RotateObject>(Build.Obj("Wheel" + i, view.transform, p))).ToList();
        Build.Add<PathFollower>(go, p =>
        {
            p.rb = rb;
            p.ViewModel = view.transform;
            p.RotateFollower = true;
            p.endInstruction = EndOfPathInstruction.Loop;
        });
        Build.Add<Target>(go, t =>
        {
            t.targetInf = info;
            t.targetCollider = col;
            t.targetRB = rb;
            t.TargetModel = view;
            t.eventOnDeath = new UnityEvent();
        });
        Build.Add<CarBehavior>(go, c =>
        {
            c.CarSight = sight.transform;
            c.CarHonk = Build.Add<AudioSource>(go, a => { a.playOnAwake = false; a.clip = Build.Clip("car_honk"); });
            c.CarScreech = Build.Clip("car_screech");
            c.wheels = wheels;
        });
    });

    // ---------- police ----------

    /// <summary>The cop fortress: at wanted level fair (1) its NpcSpawner sends a cop every 2 s, up to 3.</summary>
    static void CityPolice(TargetInfo copInfo)
    {
        var fort = Build.Obj("CopFortress", Build.Obj("Police").transform, new Vector3(-120, 0, 120));
        var spawner = Build.Add<NpcSpawner>(Build.Obj("CopSpawner", fort.transform, new Vector3(0, 6, -8)), s =>
        {
            s.spawnRate = 2f;
            s.appliedForce = new Vector3(0, 10, -20);
        });
        var copPrefab = Build.Prefab("FortressCop", go =>
        {
            go.tag = "target";
            var t = CityBody(go, copInfo);
            t.targetRB.isKinematic = false;
            CityFollower(t, new TargetMover { radius = 45f, aggroRadius = 55f, notorietyToHunt = NotorietyManager.NotorietySet.low });
        });
        Build.Add<CopFortressBehavior>(fort, f =>
        {
            f.fortAnim = Build.Add<Animator>(fort);
            f.neededNotoriety = NotorietyManager.NotorietySet.fair;
            f.spawner = spawner;
            f.npcsToSpawn = new[] { copPrefab };
            f.maxSpawns = 3;
        });
    }
}

public static partial class Common
{
    static partial void MorePoolObjects(List<GameObject> objects) => objects.Add(EnemyProjectile);

    static GameObject enemyProjectile;

    /// <summary>The enemies' pooled projectile: a trigger box that aims at the player, flies on and hurts on contact.</summary>
    public static GameObject EnemyProjectile => enemyProjectile ??= Build.Prefab("enemy_projectile", go =>
    {
        Build.Add<BoxCollider>(go, b => b.isTrigger = true);
        Build.Add<EnemyProjectile>(go, p =>
        {
            p.Speed = 60f;
            p.damage = 2;
            p.facePlayer = true;
            p.explode = Build.Clip("projectile_explode");
        });
    });
}
