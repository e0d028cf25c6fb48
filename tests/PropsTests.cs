// Rails, the camera and the stage props in Scene_GlacierPark.
using System.Linq;
using UnityEngine;
using UnityEngine.UI;
using Xunit;

public class PropsTests : GameTest
{
    static CameraFollowTELRILIN Cam => CameraFollowTELRILIN.current;
    static Vector3 At(string name) => Find(name).transform.position;
    /// <summary>
    /// The combo label's current text, which shows the last rail combo awarded.
    /// </summary>
    static string Combo => Find("ComboName").GetComponent<Text>().text;

    /// <summary>Loads stage 1, closes the summon shop and ends the talk that may follow, handing control back.</summary>
    static void Begin()
    {
        Load("Scene_GlacierPark");
        Do("wait 0.2", "press Interact", "wait 0.2");
        if (!P.playerMov.enabled) Do("press Cancel", "wait 0.2");
    }

    static void WalkPast(float x)
    {
        // Polls in 0.05 s steps until x is reached, giving up after 600 steps (30 s) without
        // failing; a walk that falls short is caught by the next assertion.
        for (int i = 0; i < 600 && P.transform.position.x < x; i++) Wait(0.05f);
    }

    // ---------- rails ----------

    [Fact]
    public void RailsCarryThePlayerAlongTheirPathsAndBoostAtTheEnd()
    {
        Begin();
        var mover = P.GetComponent<Mover>();
        // Dropped on the node rail, P is attached at once and is already carried toward -z.
        Put(At("NodeRail"));
        Wait(0.1f);
        Assert.Same(Find("NodeRail").GetComponent<Rail>(), mover.rail);
        Assert.True(P.transform.position.z < At("NodeRail").z, P.transform.position + " " + At("NodeRail"));
        // A second later the rail has let go with a speed boost of more than 200 along -z.
        Wait(1f);
        Assert.Null(mover.rail);
        Assert.True(Reported("sound", "speedboost"));
        Assert.True(P.playerRB.velocity.z < -200f);

        CharacterUI.current.GameStartEffect();
        // The board is toggled first, and P is dropped 4 above the grind rail.
        Do("press Hoverboard Toggle", "wait 0.6");
        Put(At("GrindRail") + new Vector3(0, 4, 0));
        Do("hold Vertical", "wait 0.1");
        Assert.True(P.OnRail);
        Assert.Same(Find("GrindRail").GetComponent<PathCreation.PathCreator>(), P.playerFol.SetPath);
        // Latching on awards "RailLock (+10)", starts the grind sounds and turns the first chime
        // up to full volume.
        Assert.Equal("RailLock (+10)", Combo);
        Assert.True(Reported("sound", "hovergrind_init") && Reported("sound", "hovergrind_loop"));
        Assert.Equal(1f, Find("RailChime0").GetComponent<PlaySoundOnCollide>().Volume);
        var line = Find("GrindRail").GetComponent<LineRenderer>();
        // Samples the line's start width on two consecutive frames; one reads 0.1 and the other 1,
        // so the width alternates while grinding.
        var widths = Enumerable.Range(0, 2).Select(_ => { Wait(Commands.Frame); return line.startWidth; }).ToList();
        Assert.Contains(0.1f, widths);
        Assert.Contains(1f, widths);
        // Grinding speeds the follower up and carries P more than 40 past the rail's position
        // along -z, earning "LazerSprint (+2)" and a chime.
        float speed = P.playerFol.speed;
        Wait(0.7f);
        Assert.True(P.playerFol.speed > speed && P.transform.position.z < At("GrindRail").z - 40f);
        Assert.Equal("LazerSprint (+2)", Combo);
        Assert.True(Reported("sound", "rail_chime"));

        // At the rail's end P is launched up and along +z, the chime goes silent and the line
        // stays at width 1.
        Wait(0.5f);
        Assert.False(P.OnRail);
        Assert.True(Reported("sound", "hovergrind_disconnect"));
        Assert.True(P.playerRB.velocity.y > 100f && P.playerRB.velocity.z > 300f);
        Assert.Equal(0f, Find("RailChime0").GetComponent<PlaySoundOnCollide>().Volume);
        Assert.Equal(1f, line.startWidth);
    }

    [Fact]
    public void GrindRailIgnoresAPlayerOnFootAndJumpLetsGoWithoutTheEndLaunch()
    {
        Begin();
        // On foot, a drop onto the rail does not attach.
        Put(At("GrindRail") + new Vector3(0, 4, 0));
        Wait(0.2f);
        Assert.False(P.OnRail);

        // Moved away before toggling the board, so the attach happens on the later drop.
        Put(Vector3.zero + new Vector3(0, 2, 0));
        Do("press Hoverboard Toggle", "wait 0.6");
        Put(At("GrindRail") + new Vector3(0, 4, 0));
        Wait(0.3f);
        Assert.True(P.OnRail);
        // Jump detaches before the end: the disconnect sound plays but no new speedboost entry is
        // logged, so the end launch is skipped.
        int boosts = EngineHost.Log.Count(l => l == "sound: speedboost");
        Do("press Jump", "wait 0.1");
        Assert.False(P.OnRail);
        Assert.True(Reported("sound", "hovergrind_disconnect"));
        Assert.Equal(boosts, EngineHost.Log.Count(l => l == "sound: speedboost"));
    }

    // ---------- camera ----------

    [Fact]
    public void CameraCirclesDuringTheShopThenTurnsWithinClampsFollowsFocusesAndLeans()
    {
        // Loaded without Begin so the shop is still open and the camera still circling.
        Load("Scene_GlacierPark");
        float start = Cam.rotY;
        Wait(0.5f);
        Assert.True(Cam.loopAroundPlayer && Cam.rotY > start + 5f);
        Do("press Interact", "wait 0.2");
        if (!P.playerMov.enabled) Do("press Cancel", "wait 0.2");
        Assert.False(Cam.loopAroundPlayer);

        start = Cam.rotY;
        // Half a second of held Mouse X turns rotY by 75, i.e. 150 per second; two seconds of
        // Mouse Y leave rotX at clampAngle + 20.
        Do("hold Mouse X", "wait 0.5", "release Mouse X", "hold Mouse Y", "wait 2", "release Mouse Y");
        Assert.Equal(start + 75f, Cam.rotY, 0);
        Assert.Equal(Cam.clampAngle + 20f, Cam.rotX);
        var billboard = Find("Billboard").transform.forward;
        var look = Camera.main.transform.forward;
        // The billboard faces along the camera's forward direction flattened onto the ground
        // plane.
        Assert.True(Vector3.Distance(new Vector3(look.x, 0, look.z).normalized, billboard) < 1e-3f);

        Put(new Vector3(40, 2, 40));
        Wait(0.1f);
        // After the move, the camera rig sits on P's CameraFollow child.
        Assert.True(Vector3.Distance(P.transform.Find("CameraFollow").position, Cam.transform.position) < 1e-3f);

        // Holding Fire2 for a second focuses: the focus sound plays, the reticle shows and the
        // field of view lands within 2 of Stage.Fists.povZoom; releasing turns the reticle
        // renderer off again.
        Do("hold Fire2", "wait 1");
        Assert.True(Reported("sound", "focus_on") && Cam.isFocused);
        Assert.True(Cam.UI_TargetReticle.activeSelf && Cam.UI_TargetReticle.GetComponent<Renderer>().enabled);
        Assert.InRange(Cam.CameraObj.fieldOfView, Stage.Fists.povZoom, Stage.Fists.povZoom + 2f);
        Do("release Fire2", "wait 0.1");
        Assert.True(Reported("sound", "focus_off") && !Cam.isFocused);
        Assert.False(Cam.UI_TargetReticle.GetComponent<Renderer>().enabled);

        // Steering on the board drives camCounter to about 6.5 in a second, and it falls back to
        // about 0 a second after release.
        Do("press Hoverboard Toggle", "wait 0.6", "hold Horizontal", "wait 1");
        Assert.Equal(6.5f, Cam.camCounter, 1);
        Do("release Horizontal", "wait 1");
        Assert.Equal(0f, Cam.camCounter, 1);
    }

    [Fact]
    public void WallBehindThePlayerPullsTheCameraInTo80PercentOfTheHitAndShakesDecay()
    {
        Begin();
        var col = CameraCollision.current;
        Put(At("CameraSpot"));
        Cam.rotY = 0;
        Cam.rotX = 0;
        Wait(1f);
        // The camera looks along +z; the wall's near face is 10 behind the rig.
        var dir = Cam.transform.TransformDirection(col.transform.localPosition.normalized);
        // Ray length along dir to the wall face at wall z + 1: with the face 10 behind and dir.z =
        // -0.8 it gives 12.5, so the expected distance is 10.
        float hit = (At("CameraWall").z + 1f - Cam.transform.position.z) / dir.z;
        Assert.True(col.isColliding);
        Assert.Equal(0.8f * hit, col.distance, 2);
        // The child itself is moved out to that shortened distance.
        Assert.Equal(col.distance, col.transform.localPosition.magnitude, 1);

        // Sixty units further along z, no wall is hit and the distance returns to maxDistance.
        Put(At("CameraSpot") + new Vector3(0, 0, 60));
        Wait(1f);
        Assert.False(col.isColliding);
        Assert.Equal(col.maxDistance, col.distance);

        var rest = col.transform.localPosition;
        // One frame into the shake the child is off its rest, and three seconds later it is back
        // within 0.01.
        Camera.main.GetComponent<ObjectShake>().Shake(0f, 0.3f);
        Wait(Commands.Frame);
        Assert.True(Vector3.Distance(rest, col.transform.localPosition) > 0.01f, rest + " " + col.transform.localPosition);
        Wait(3f);
        Assert.True(Vector3.Distance(rest, col.transform.localPosition) < 0.01f);
    }

    // A camera without a target reticle still circles during the shop and focuses, without errors.
    [Fact]
    public void CameraWithoutAReticleStillCirclesAndFocuses()
    {
        // Loaded through the scene manager, with the reticle cleared before the first wait, so the
        // camera runs without one from the start.
        UnityEngine.SceneManagement.SceneManager.LoadScene("Scene_GlacierPark");
        Cam.UI_TargetReticle = null;
        float start = Cam.rotY;
        Wait(0.5f);
        Assert.True(Cam.loopAroundPlayer && Cam.rotY > start + 5f);
        Do("press Interact", "wait 0.2");
        if (!P.playerMov.enabled) Do("press Cancel", "wait 0.2");
        Do("hold Fire2", "wait 1");
        Assert.True(Cam.isFocused);
        Assert.InRange(Cam.CameraObj.fieldOfView, Stage.Fists.povZoom, Stage.Fists.povZoom + 2f);
        NoErrors();
    }

    // A shake kept on stays within its intensity of where it began, and settles exactly there when turned off.
    [Fact]
    public void AlwaysShakeStaysAroundItsOriginAndSettlesBackOnIt()
    {
        Begin();
        var wall = Find("CameraWall").transform;
        var (pos, rot) = (wall.localPosition, wall.rotation);
        var shake = wall.gameObject.AddComponent<ObjectShake>();
        shake.AlwaysShake = true;
        float far = 0f;
        // Tracks the largest offset from the start over 120 frames.
        for (int i = 0; i < 120; i++) { Wait(Commands.Frame); far = Mathf.Max(far, Vector3.Distance(pos, wall.localPosition)); }
        // The wall must move at least 0.01 yet stay within shake_intensity plus 0.01 of where it
        // began.
        Assert.InRange(far, 0.01f, shake.shake_intensity + 0.01f);
        shake.AlwaysShake = false;
        Wait(3f);
        // Position and rotation must match exactly after settling.
        Assert.Equal((pos, rot), (wall.localPosition, wall.rotation));
    }

    // A HUD element shaken again while it shakes settles back where it was.
    [Fact]
    public void AHudElementShakenTwiceSettlesBackWhereItWas()
    {
        Begin();
        var icon = Find("WeaponIcon").GetComponent<RectTransform>();
        var rest = icon.anchoredPosition;
        // The second shake starts 0.05 s into the first; 0.5 s later the icon is back exactly on
        // its rest.
        CharacterUI.current.UIShake(5f, icon.gameObject);
        Wait(0.05f);
        CharacterUI.current.UIShake(5f, icon.gameObject);
        Wait(0.5f);
        Assert.Equal(rest, icon.anchoredPosition);
    }

    // ---------- stage props ----------

    [Fact]
    public void WalkingThePropRowLaunchesBoostsHurtsHealsOpensTheGatePressesTheSwitchAndEndsTheTrack()
    {
        Begin();
        // Yaw 90 makes held Vertical walk along +x, past the props set out along that axis.
        Cam.rotY = 90;
        Do("hold Vertical");
        WalkPast(80);
        // A jump pad before x 80 throws P above y 8.
        Assert.True(Reported("sound", "jumppad"));
        Wait(0.3f);
        Assert.True(P.transform.position.y > 8f);

        WalkPast(120);
        Wait(0.1f);
        // By x 120 a speed boost has pushed P faster than 60 along +x and attached the SpeedBurst
        // effect.
        Assert.True(Reported("sound", "speedboost") && P.playerRB.velocity.x > 60f);
        Assert.NotNull(P.transform.Find("SpeedBurst(Clone)"));

        WalkPast(170);
        // A hazard before x 170 costs 10 health; a pickup before x 200 restores full health, adds
        // 10 armor and hides its visual.
        Assert.Equal(P.charInf.StartingHealth - 10, P.Health);
        WalkPast(200);
        Assert.Equal(P.maxHealth, P.Health);
        Assert.Equal(P.charInf.StartingArmor + 10, P.Armor);
        Assert.True(Reported("sound", "pickup_health"));
        Assert.False(Find("PickupVisual").activeSelf);

        WalkPast(240);
        // The event trigger before x 240 hides the gate and disables its field; the switch is down
        // near 280 and up again by 290, when the gate is back and nothing has logged an error.
        Assert.False(Find("EventGate").activeSelf);
        Assert.True(Find("TriggerField").GetComponent<Animator>().GetBool("isDisabled"));
        WalkPast(280);
        Assert.True(Find("Switch").GetComponent<Animator>().GetBool("isPressed"));
        WalkPast(290);
        Assert.False(Find("Switch").GetComponent<Animator>().GetBool("isPressed"));
        Assert.True(Find("EventGate").activeSelf);
        Assert.DoesNotContain(EngineHost.Log, l => l.StartsWith("error"));

        WalkPast(356);
        Do("release Vertical");
        // The track ends by x 356: the win effect shows, the hoverboard is off, and 2.8 s later
        // the timer is frozen and red.
        Assert.True(Find("WinGFX").activeSelf);
        Assert.False(P.playerHov.enabled);
        string time = Timer.current.timerText.text;
        Wait(2.8f);
        Assert.Equal(Color.red, Timer.current.timerText.color);
        Assert.Equal(time, Timer.current.timerText.text);
        // The stage reloads after that pause, between 2.8 s and 3.1 s.
        Assert.Single(EngineHost.Log, "scene: Scene_GlacierPark");
        Wait(0.3f);
        Assert.Equal(2, EngineHost.Log.Count(l => l == "scene: Scene_GlacierPark"));
    }

    [Fact]
    public void PickupAndEventTriggerWorkOnceUntilTheyRespawnOrRefresh()
    {
        Begin();
        P.Health = 50;
        Put(At("HealthPickup"));
        Wait(1f);
        // Standing on the pickup shows "HEALTH + 20" as the only text mesh.
        Assert.Equal("HEALTH + 20", Object.FindObjectsOfType<TextMesh>().Single().text);
        Wait(4.2f);
        // 90 is 50 plus 20 twice, so the pickup is collected again after it respawns.
        Assert.Equal(90, P.Health);
        Assert.Contains("onRespawn", Find("HealthPickup").GetComponent<Animator>().Triggers);

        Put(At("EventTrigger"));
        Wait(2.4f);
        // 2.4 s after entering the field, the gate is active again.
        Assert.True(Find("EventGate").activeSelf);
        // Leaving and re-entering within 0.2 s does not hide it again; after 5 s away the field is
        // re-enabled and the next entry hides it.
        Put(At("EventTrigger") + new Vector3(0, 0, -20));
        Wait(0.2f);
        Put(At("EventTrigger"));
        Wait(0.2f);
        Assert.True(Find("EventGate").activeSelf);
        Put(At("EventTrigger") + new Vector3(0, 0, -20));
        Wait(5f);
        Assert.False(Find("TriggerField").GetComponent<Animator>().GetBool("isDisabled"));
        Put(At("EventTrigger"));
        Wait(0.2f);
        Assert.False(Find("EventGate").activeSelf);
    }

    [Fact]
    public void PlatformCarriesThePlayerAndTheKillTriggerRemovesTargets()
    {
        Begin();
        var platform = Find("MovingPlatform").transform;
        Put(platform.position + new Vector3(0, 2, 0));
        Wait(0.2f);
        // Standing on the moving platform parents P to it, so over a second P's x changes while
        // its offset to the platform stays the same.
        Assert.Same(platform, P.transform.parent);
        float offset = P.transform.position.x - platform.position.x;
        float x = P.transform.position.x;
        Wait(1f);
        Assert.NotEqual(x, P.transform.position.x, 1);
        Assert.Equal(offset, P.transform.position.x - platform.position.x, 1);
        // Carried, a punch still hits what stands in front of the player.
        var crate = Find("IceCrate").GetComponent<Target>();
        // Places the crate 8 ahead; Fire1 with the Attack animation event lands the punch and
        // lowers the crate's health.
        crate.transform.position = P.transform.position + P.transform.forward * 8f;
        int health = crate.Health;
        Do("press Fire1", "event Attack");
        Assert.True(crate.Health < health);
        // Stepping 30 away along z clears the parent.
        Put(platform.position + new Vector3(0, 2, 30));
        Wait(0.2f);
        Assert.Null(P.transform.parent);

        // A punch from the south pushes the block beside the kill trigger into it.
        var block = Find("SnowBlock");
        Put(At("SnowBlock") - new Vector3(0, 0, 10));
        Do("press Fire1", "event Attack", "wait 1");
        // The block has been destroyed, which Unity's == null reports.
        Assert.True(block == null);
    }

    [Fact]
    public void SpawnAndSceneDressingDoTheirPartFromTheStart()
    {
        Begin();
        // At start the spawn marker and EditorGizmo are gone, P is named and parented under
        // "---Player", and the hidden wall keeps its collider but not its renderer.
        Assert.Null(Find("Info_playerstart"));
        Assert.Equal("Player", P.name);
        Assert.Equal("---Player", P.transform.parent.name);
        Assert.Same(P.transform.Find("CameraFollow").gameObject, Cam.CameraFollowObj);
        Assert.Null(Find("EditorGizmo"));
        Assert.False(Find("HiddenWall").GetComponent<MeshRenderer>().enabled);
        Assert.True(Find("HiddenWall").GetComponent<Collider>().enabled);
        Assert.Equal(1.5f, Vector3.Distance(At("Crate"), At("Ball")), 1);

        var sign = Find("SpinningSign").transform;
        var swirl = Find("KarmaSwirl0").transform;
        float yaw = sign.eulerAngles.y, roll = swirl.eulerAngles.z;
        Wait(0.4f);
        // The sign turns 255 degrees per second, so 102 in 0.4 s; the swirl turns by its RotZ per
        // second.
        Assert.Equal(0.4f * 255f, Mathf.DeltaAngle(yaw, sign.eulerAngles.y), 0);
        Assert.Equal(0.4f * swirl.GetComponent<RotateImage>().RotZ, Mathf.DeltaAngle(roll, swirl.eulerAngles.z), 0);
        // The skybox rotation is 1.2 times the elapsed time.
        Assert.Equal(Time.time * 1.2f, RenderSettings.skybox.GetFloat("_Rotation"), 3);
        Assert.Equal(P.transform.position + new Vector3(0, 6, 0), At("PlayerMarker"));
        // ExpShard starts within 15 of the point 2 above P, and by 2.5 s it is inactive under an
        // ObjectPool parent.
        Assert.True(Vector3.Distance(At("ExpShard"), P.transform.position + Vector3.up * 2) < 15f);
        Wait(2.1f);
        Assert.False(Find("ExpShard").activeSelf);
        Assert.StartsWith("ObjectPool", Find("ExpShard").transform.parent.name);
    }
}
