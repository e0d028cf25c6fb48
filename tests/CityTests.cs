using System.Linq;
using UnityEngine;
using Xunit;

/// <summary>Scene_NpcTest: enemies, citizens and booths, cars, police.</summary>
public class CityTests : GameTest
{
    static void Off(params string[] names) { foreach (var n in names) Find(n)?.SetActive(false); }
    static int Count(string sound) => EngineHost.Log.Count(l => l == "sound: " + sound);

    // ---------- enemies ----------

    [Fact]
    public void EnemiesPatrolSpotChaseShootLungeAndWander()
    {
        Load("Scene_NpcTest");
        var thug = Find("Thug");
        var wanderer = Find("Wanderer");
        Vector3 wanderFrom = wanderer.transform.position;
        Quaternion wanderFacing = wanderer.GetComponent<Target>().TargetModel.transform.rotation;
        float thugTop = 0f;
        for (int i = 0; i < 110; i++) { Wait(0.1f); thugTop = Mathf.Max(thugTop, thug.transform.position.y); }

        // The thug patrols to its second waypoint, spots the player (Sighted, hop) and chases.
        Assert.True(Reported("sound", "Thug_sighted"));
        Assert.Contains("Sighted", thug.GetComponent<Target>().targetAnim.Triggers);
        Assert.True(thugTop > 2.5f);
        Assert.True(Vector3.Distance(thug.transform.position, P.transform.position) < 10f);
        // The shooter fires, the turret charges and fires, the gotchem lunges; the player is hurt.
        Assert.True(Reported("sound", "shooter_shot"));
        Assert.True(Reported("sound", "Turret_sighted") && Reported("sound", "turret_shot"));
        Assert.True(Reported("sound", "gotchem_lunge"));
        Assert.True(P.Health + P.Armor < 99 + 15);
        // The wanderer walks and turns.
        Assert.NotEqual(wanderFrom, wanderer.transform.position);
        Assert.NotEqual(wanderFacing, wanderer.GetComponent<Target>().TargetModel.transform.rotation);
        Assert.DoesNotContain(EngineHost.Log, l => l.StartsWith("error"));
    }

    [Fact]
    public void ShooterProjectilesHurtOnContactAndGoBackToThePool()
    {
        Load("Scene_NpcTest");
        Off("Thug", "Gotchem", "Turret");
        Wait(3f);
        Assert.True(Reported("sound", "shooter_shot"));
        // Each projectile does 2 damage, armor soaking 1 of it.
        Assert.Equal(99 + 15 - 2 * Count("playerHurt"), P.Health + P.Armor);
        Assert.True(Count("playerHurt") >= 1);
        var copies = ObjectPool.current.GetComponentsInChildren<EnemyProjectile>(true);
        Assert.Contains(copies, c => !c.gameObject.activeSelf && c.transform.position == Vector3.zero);
    }

    [Fact]
    public void CopsHuntOnlyFromTheirWantedLevel()
    {
        Load("Scene_NpcTest");
        var cop = Find("Cop").GetComponent<TargetFollowerAI>();
        NotorietyManager.instance.currentNotoreity = 0;
        Wait(1f);
        Assert.False(cop.isHuntingPlayer);
        NotorietyManager.instance.currentNotoreity = 1;
        Wait(0.5f);
        Assert.True(cop.isHuntingPlayer);
        Assert.True(Reported("sound", "Cop_sighted"));
        float far = Vector3.Distance(cop.transform.position, P.transform.position);
        Wait(1f);
        Assert.True(Vector3.Distance(cop.transform.position, P.transform.position) < far - 20f);
    }

    [Fact]
    public void TurretShutsDownFiveSecondsAfterThePlayerLeaves()
    {
        Load("Scene_NpcTest");
        var turret = Find("Turret").GetComponent<TurretBehavior>();
        Wait(2.5f);
        Assert.True(turret.isLockedOn);
        Assert.False(turret.isDisabled);
        Put(new Vector3(0, 2, 200));
        Wait(4.5f);
        Assert.False(turret.isDisabled);
        int shots = Count("turret_shot");
        Wait(1f);
        Assert.True(turret.isDisabled);
        Assert.True(turret.turretAnim.GetBool("isDisabled"));
        Assert.Equal(shots, Count("turret_shot"));
        Assert.True(Reported("sound", "turret_search"));
    }

    // Resting at a waypoint, a thug hurt from afar or spotting and losing the player goes on with its patrol.
    [Fact]
    public void APatrolGoesOnAfterTheEnemyIsHurtOrLosesThePlayerWhileResting()
    {
        Load("Scene_NpcTest");
        Off("Shooter", "Gotchem", "Turret");
        var far = new Vector3(-150, 2.5f, -50);
        Put(far);
        var thug = Find("Thug");
        Vector3 point0 = Find("ThugPoint0").transform.position, point1 = Find("ThugPoint1").transform.position;
        // Hurt by a shot during its first rest at ThugPoint0: it gets up 3.5 s later, rests, and walks to ThugPoint1.
        Wait(0.5f);
        thug.GetComponent<Target>().RecieveDamage(1, true);
        Wait(7f);
        Assert.True(Vector3.Distance(thug.transform.position, point1) < 20.5f);
        // Resting there, it spots the player (35 away), who then runs off beyond its aggro radius.
        Put(point1 + new Vector3(0, 0.5f, -35));
        Wait(0.5f);
        Assert.True(thug.GetComponent<TargetFollowerAI>().detectedPlayer);
        Put(far);
        Wait(3.5f);
        Assert.True(Vector3.Distance(thug.transform.position, point0) < 20.5f);
    }

    // The wanderer's turns change only its heading (a random yaw): its model keeps a tilt of 20 degrees.
    [Fact]
    public void TheWandererTurnsItsHeadingAndKeepsItsModelsTilt()
    {
        UnityEngine.SceneManagement.SceneManager.LoadScene("Scene_NpcTest");
        var model = Find("Wanderer").GetComponent<Target>().TargetModel.transform;
        model.rotation = Quaternion.Euler(20, 0, 0);
        // A whole cycle: at most 3 s before walking, 4 s walking and 3 s before turning.
        Wait(10.5f);
        Assert.InRange(Vector3.Angle(model.up, Vector3.up), 19.5f, 20.5f);
    }

    // ---------- citizens and phone booths ----------

    [Fact]
    public void ArmedPlayerScaresCitizensWhoCallTheCopsFromTheBooth()
    {
        Load("Scene_NpcTest");
        var smart = Find("Citizen_Smart").GetComponent<CitizenBehavior>();
        var booth = Find("PhoneBooth").GetComponent<PhoneBooth>();
        // Walking between waypoints with the running sprites (a citizen may pick the waypoint it stands on).
        var citizens = Object.FindObjectsOfType<CitizenBehavior>();
        for (int i = 0; i < 60 && citizens.All(c => c.spriteAnim.targetAnimation != 1); i++) Wait(0.1f);
        var walker = citizens.First(c => c.spriteAnim.targetAnimation == 1);
        Wait(0.05f);
        Assert.Contains(walker.spriteRend.sprite, walker.citizenSprite.runningAway.Concat(walker.citizenSprite.runningRight)
            .Concat(walker.citizenSprite.runningTowards).Concat(walker.citizenSprite.runningLeft));
        Assert.Equal("Blaster", P.playerWep.weapons[1].weaponInf.WeaponName);

        Put(smart.transform.position + new Vector3(0, 0, 12));
        Do("press Interact", "press Alpha1");
        Wait(3f);
        Assert.True(smart.isScared);
        Assert.True(smart.isCallingCops);
        Assert.Contains(smart.gameObject, booth.citizenUsers);
        Assert.Equal(booth.maxIssue, booth.currentIssue);
        Assert.True(Reported("sound", "booth_alert") && booth.aSrc.loop && booth.aSrc.isPlaying);
        Assert.Equal(-1, NotorietyManager.instance.currentNotoreity);
        Wait(5f);
        Assert.Equal(0, NotorietyManager.instance.currentNotoreity);
    }

    [Fact]
    public void StupidCitizensFearOnlyAnActiveWeapon()
    {
        Load("Scene_NpcTest");
        var stupid = Find("Citizen_Stupid").GetComponent<CitizenBehavior>();
        var smart = Find("Citizen_Smart").GetComponent<CitizenBehavior>();
        // The gun is taken at the spawn, out of both citizens' reach, and is no longer active (0.5 s after the switch)
        // when the player stands by the stupid one; firing scares it, and the gun alone scares the smart one.
        Do("press Interact", "press Alpha1", "wait 1.5");
        Put(new Vector3(-30, 2, -5));
        Wait(0.5f);
        Assert.False(stupid.isScared);
        Do("hold Fire1", "wait 0.2", "release Fire1");
        Assert.True(stupid.isScared);
        Assert.False(smart.isScared);
        Put(new Vector3(30, 2, -5));
        Wait(0.5f);
        Assert.True(smart.isScared);
    }

    [Fact]
    public void HoverboardKnocksACitizenIntoTheAirAndItRecovers()
    {
        Load("Scene_NpcTest");
        Off("Enemies", "Citizen_Stupid");
        var citizen = Find("Citizen_Smart").GetComponent<CitizenBehavior>();
        Do("press Interact", "wait 0.2", "press Hoverboard Toggle", "wait 0.5");
        Assert.True(P.EnableHBoard);
        citizen.GetComponent<UnityEngine.AI.NavMeshAgent>().enabled = false;
        citizen.transform.position = P.transform.position + new Vector3(5, 0, 0);
        citizen.GetComponent<UnityEngine.AI.NavMeshAgent>().enabled = true;
        float top = 0f;
        for (int i = 0; i < 10; i++) { Wait(0.05f); top = Mathf.Max(top, citizen.transform.position.y); }
        Assert.True(Reported("sound", "destructible_dmg"));
        Assert.True(top > 4f);
        Assert.Equal(1, Count("destructible_dmg"));
        Assert.True(citizen.aiRefreshBuffer);
        // Off the board's reach it lands, and 2.5 s later walks again.
        Put(new Vector3(0, 3, 60));
        Wait(4.5f);
        Assert.False(citizen.aiRefreshBuffer);
        Assert.True(citizen.GetComponent<UnityEngine.AI.NavMeshAgent>().enabled);
    }

    // In a stage without phone booths a scared citizen runs to its safe point.
    [Fact]
    public void WithoutABoothAScaredCitizenRunsToItsSafePoint()
    {
        // The booths are gone before the citizens' Start picks one.
        UnityEngine.SceneManagement.SceneManager.LoadScene("Scene_NpcTest");
        StageManager.current.phoneBooths = new Transform[0];
        var smart = Find("Citizen_Smart").GetComponent<CitizenBehavior>();
        Do("press Interact", "press Alpha1", "wait 0.5");
        Put(smart.transform.position + new Vector3(0, 0.5f, 12));
        Wait(3f);
        Assert.True(smart.isScared);
        Vector3 left = smart.setSafePoint.position - smart.transform.position;
        Assert.True(new Vector3(left.x, 0, left.z).magnitude < 1f);
    }

    // ---------- cars ----------

    [Fact]
    public void CarsSpawnUpToMaxCarsFollowTheirRoadsAndStopOrSpeedForThePlayer()
    {
        Load("Scene_NpcTest");
        Off("Enemies", "Citizens");
        var spawner = Object.FindObjectOfType<CarSpawner>();
        Wait(8f);
        Assert.Equal(spawner.MaxCars, spawner.Cars.Count);
        Assert.Equal(spawner.MaxCars, Find("---Instantiated").GetComponentsInChildren<CarBehavior>().Length);
        float[] speeds = { 65, 150, 50, 30, 0, 160 };
        foreach (var car in spawner.Cars)
        {
            var p = car.transform.position;
            Assert.True(Mathf.Abs(p.x) < 0.1f || Mathf.Abs(p.z + 120) < 0.1f);
            Assert.Contains(car.GetComponent<PathFollower>().speed, speeds);
        }
        // The player stands 30 units ahead of a car: it stops or speeds up, with a screech.
        var follower = spawner.Cars[0].GetComponent<PathFollower>();
        Put(follower.transform.position + follower.ViewModel.forward * 30f + Vector3.up);
        Wait(0.3f);
        Assert.Contains(follower.speed, new[] { 0f, 160f });
        Assert.True(Reported("sound", "car_screech"));
    }

    /// <summary>The city with cars only, 3 s in: the first car spawned.</summary>
    static GameObject FirstCar()
    {
        Load("Scene_NpcTest");
        Off("Enemies", "Citizens");
        Wait(3f);
        return Object.FindObjectOfType<CarSpawner>().Cars[0];
    }

    [Fact]
    public void AStoppedCarHonksAgainAfterItsHonkWasCancelled()
    {
        // A first car of a narrow sight that honks (road speed 65 or 30), with the player and the gun off its road.
        CarBehavior car;
        do
        {
            Load("Scene_NpcTest");
            Off("Enemies", "Citizens", "CityWeaponPickup");
            Put(new Vector3(40, 2.5f, 40));
            Wait(3f);
            car = Object.FindObjectOfType<CarSpawner>().Cars[0].GetComponent<CarBehavior>();
        } while (car.GetComponent<PathFollower>().speed != 65 && car.GetComponent<PathFollower>().speed != 30);
        var block = new GameObject("Block") { tag = "bullet" };
        block.AddComponent<BoxCollider>();
        block.transform.position = car.transform.position + car.CarSight.right * 30f;
        // A short stop: the cooldown after it cancels the pending honk.
        Wait(0.1f);
        block.SetActive(false);
        Wait(3f);
        block.transform.position = car.transform.position + car.CarSight.right * 30f;
        block.SetActive(true);
        bool honked = false;
        for (int i = 0; i < 70 && !honked; i++) { Wait(0.1f); honked = car.CarHonk.isPlaying; }
        Assert.True(honked);
    }

    [Fact]
    public void NoMoreThanMaxCarsAndALostCarIsReplaced()
    {
        Load("Scene_NpcTest");
        Off("Enemies", "Citizens");
        var spawner = Object.FindObjectOfType<CarSpawner>();
        Wait(10f);
        Object.Destroy(spawner.Cars[0]);
        Wait(0.1f);
        Assert.Equal(2, spawner.Cars.Count);
        Wait(3f);
        Assert.Equal(3, spawner.Cars.Count);
        Assert.Equal(3, Object.FindObjectsOfType<CarBehavior>().Length);
    }

    [Fact]
    public void CarBelow300HealthBurnsAndDiesFiveSecondsLater()
    {
        var car = FirstCar().GetComponent<Target>();
        // A fists combo from behind dents it below 300; the hits nudge it off its road but leave it on the map.
        Do("press Interact");
        Put(car.transform.position - new Vector3(0, 0, 8));
        for (int i = 0; i < 3; i++) Do("press Fire1", "event Attack", "wait 0.1");
        var hitAt = car.transform.position;
        Assert.InRange(car.Health, 320 - 32, 299);
        var flame = Find("---Instantiated").GetComponentsInChildren<PositionSet>().Single(f => f.target == car.transform);
        Wait(1f);
        Assert.True(Vector3.Distance(car.transform.position, flame.transform.position) < 3f);
        Assert.True(Vector3.Distance(car.transform.position, hitAt) < 3f);
        Wait(3.7f);
        Assert.True(car != null);
        Wait(0.6f);
        Assert.True(car == null);
        Assert.True(flame == null);
        Assert.True(Reported("sound", "Car_death"));
    }

    // ---------- police ----------

    [Fact]
    public void FullInfluenceRaisesTheWantedLevelStarsAndOpensTheFortress()
    {
        Load("Scene_NpcTest");
        var n = NotorietyManager.instance;
        var fortress = Object.FindObjectOfType<CopFortressBehavior>();
        n.RecieveInfluence(n.maxInfluence);
        Wait(0.5f);
        Assert.Equal(0, n.currentNotoreity);
        Assert.Equal(new[] { true, false, false, false, false }, n.stars.Select(s => s.sprite == n.filledStar));
        Assert.Equal(1, Count(n.starSFX[0].name));
        Assert.Empty(fortress.spawner.spawnedNpcs);

        n.RecieveInfluence(n.maxInfluence);
        Wait(0.1f);
        Assert.Equal(1, n.currentNotoreity);
        Assert.Equal(new[] { true, true, false, false, false }, n.stars.Select(s => s.sprite == n.filledStar));
        Assert.Equal(1, Count(n.starSFX[1].name));
        Assert.Contains("openHatch", fortress.fortAnim.Triggers);
        Assert.Single(fortress.spawner.spawnedNpcs);
        Wait(2f);
        Assert.Equal(2, fortress.spawner.spawnedNpcs.Count);
        Wait(6f);
        Assert.Equal(fortress.maxSpawns, fortress.spawner.spawnedNpcs.Count);
        Assert.Equal(1, Count(n.starSFX[0].name));
        Assert.All(fortress.spawner.spawnedNpcs, c => Assert.True(c.GetComponent<TargetFollowerAI>().isHuntingPlayer));
    }

    [Fact]
    public void CopKillsRaiseTheWantedLevelAtTheirThresholds()
    {
        Load("Scene_NpcTest");
        var prefab = Object.FindObjectOfType<CopFortressBehavior>().npcsToSpawn[0];
        Off("Police");
        var n = NotorietyManager.instance;
        var cops = Enumerable.Range(0, 4).Select(i => Object.Instantiate(prefab, new Vector3(-200 + 20 * i, 2, 200), Quaternion.identity)).ToList();
        Wait(0.1f);
        int[] expected = { 0, 0, 0, 1 };
        for (int i = 0; i < 4; i++)
        {
            cops[i].GetComponent<Target>().RecieveDamage(100, true);
            Wait(0.1f);
            Assert.Equal(expected[i], n.currentNotoreity);
        }
        Assert.Equal(4, ScoreManager.current.copsKilled);
    }
}
