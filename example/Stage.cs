// The stage base that Scene_GlacierPark and Scene_NpcTest share: managers, floor, the player spawn and prefab,
// the main camera, the HUD and the stage's managers. Each part is built by its own small method.
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.UI;

public static class Stage
{
    /// <summary>The parts built by the last Base call, for the scene files that add to them.</summary>
    public static StageManager Manager;
    public static Canvas Interface;
    public static MusicManager Music;
    public static PauseMenu Pause;
    public static GameObject SessionText, KarmaFullText;
    static Animator fade, portalSwirl;
    static GameObject gameOverFade;

    /// <summary>
    /// Builds the base in the order the scripts' Start calls need: the spawn point before everything that
    /// reads Player.current, the StageManager before the HUD and Timer that read what its Start sets.
    /// </summary>
    public static void Base(StageInfo info, Vector3? spawn = null)
    {
        Common.Managers();
        Build.Box("Floor", null, new Vector3(0, -1, 0), new Vector3(800, 2, 800));
        Spawn(spawn ?? new Vector3(0, 2.5f, 0));
        CameraRig();
        Stages(info);
        Hud();
        Weapons();
        Notoriety();
        Summon();
        DialogUI();
        MusicPlayer();
        PauseUI();
    }

    // ---------- player ----------

    /// <summary>"---Player" and the Info_playerstart that spawns Resources "resource_player/Player" under it.</summary>
    static void Spawn(Vector3 position)
    {
        Build.Obj("---Player");
        Build.Add<Info_playerstart>(Build.Obj("Info_playerstart", null, position));
    }

    static ParticleSystem Fx(string name, Transform parent)
    {
        var ps = Build.Particles(name, parent);
        var main = ps.main;
        main.playOnAwake = false;
        return ps;
    }

    /// <summary>Slot 0 of the player's weapons: the bank's fists.</summary>
    public static WeaponType Fists => Common.Weapons.First(w => w.HoldType == Weapon.WeaponHandle.Fists);

    /// <summary>The fists: three attacks (Punch01, Punch02, Kick), no heat, locked so the summon shop never offers them.</summary>
    public static WeaponType MakeFists() => Build.Asset<WeaponType>("Fists", w =>
    {
        w.WeaponName = "Fists";
        w.WeaponDescription = "Bare hands.";
        w.HoldType = Weapon.WeaponHandle.Fists;
        w.startLocked = true;
        w.WeaponIcon = Build.Sprite("icon_fists");
        w.povZoom = 45;
        w.maxEnergy = 0f;
        w.sendsForce = true;
        w.RayCastRange = new[] { 8f, 8f, 10f };
        w.RayCastWidth = new[] { 2f, 2f, 3f };
        w.RayCastMinDamage = new[] { 5, 6, 10 };
        w.RayCastMaxDamage = new[] { 8, 9, 15 };
        w.RayCastForce = new[] { 300f, 300f, 900f };
        w.RayCastUpwardsForce = new[] { 5f, 5f, 20f };
    });

    /// <summary>The player prefab: body, movers, weapons, effects, drift meter and the camera's follow point.</summary>
    public static GameObject PlayerPrefab() => Build.Prefab("Player", go =>
    {
        go.tag = "Player";
        var t = go.transform;
        var rb = Build.Add<Rigidbody>(go, r => r.mass = 100f);
        Build.Add<CapsuleCollider>(go, c => { c.radius = 1.5f; c.height = 4f; });
        var player = Build.Add<Player>(go);
        var mov = Build.Add<PlayerMovement>(go, m => { m.climbSpeed = 12f; m.horizClimbSpeed = 8f; m.strafeJumpInput = 1; });
        var hov = Build.Add<PlayerHoverBoard>(go, h =>
        {
            h.impactKickEffect = Fx("ImpactKick", t).gameObject;
            h.driftSparkEffect = Fx("DriftSpark", t).gameObject;
            h.hoverGrindCloud = Fx("HoverGrindCloud", t);
        });
        var fol = Build.Add<PlayerFollower>(go, f => f.GrindEffectObj = Build.Prefab("GrindEffect", g => Build.Add<ParticleSystem>(g, p => { var m = p.main; m.playOnAwake = false; })));
        var wep = Build.Add<Weapon>(go, w =>
        {
            // Slot 0 holds the fists; the wheel's four other slots start empty.
            w.weapons = new List<WeaponSpecs> { new WeaponSpecs { weaponInf = Fists, WeaponLvl = 1 } };
            w.weapons.AddRange(Enumerable.Range(0, 4).Select(i => new WeaponSpecs()));
            w.WeaponSounds = Build.Source(go);
        });
        var melee = Build.Add<MeleeWeapon>(go, m => m.enabled = false);
        var fistCombat = Build.Add<FistCombat>(go);
        Build.Add<Mover>(go); // a node Rail hands the player to it
        Build.Add<WickWeapon>(Build.Obj("WickWeapon", t), Common.Curses);
        Build.Obj("CameraFollow", t, new Vector3(0, 3, 0));

        var drift = Build.Obj("DriftMeter", t, new Vector3(0, -1.5f, -2));
        Build.Add<SpriteRenderer>(drift);
        var fullDrift = Build.Obj("FullDriftMeter", t, new Vector3(0, -1.5f, -2));
        Build.Add<SpriteRenderer>(fullDrift);
        var wind = Build.Particles("HoverboardWindSpark", t).gameObject;

        player.playerRB = rb;
        player.playerMov = mov;
        player.playerHov = hov;
        player.playerFol = fol;
        player.playerWep = wep;
        player.playerMeleeWep = melee;
        player.playerFists = fistCombat;
        player.driftMeter = drift.transform;
        player.fullDriftMeter = fullDrift.transform;
        player.driftMeterAnim = Build.Add<Animator>(drift);
        player.playerFX = new PlayerEffects
        {
            dustcloud = Fx("DustCloud", t), sprintSweat = Fx("SprintSweat", t), levelUpEffect = Fx("LevelUpEffect", t),
            MeleeWepCharged = Fx("MeleeWepCharged", t), HoverboardWindSpark = wind
        };
    });

    // ---------- camera ----------

    /// <summary>The rig that follows the player; its child is the main camera with collision, shake and colour crush.</summary>
    static void CameraRig()
    {
        var rig = Build.Obj("CameraRig");
        var camGo = Build.Obj("Main Camera", rig.transform, new Vector3(0, 2, -15), "MainCamera");
        var cam = Build.Add<Camera>(camGo);
        Build.Add<CameraCollision>(camGo, c => c.maxDistance = 25f);
        Build.Add<ObjectShake>(camGo, s => s.isCamera = true);
        Build.Add<Scr_QualityCrush>(camGo, q => { q.imageEffect = Shader.Find("Image Effects/Quality Crush"); q.colorResolution = 20f; });
        var fx = Build.Add<Camera>(Build.Obj("FxCamera", camGo.transform));
        var reticle = Build.Obj("TargetReticle", camGo.transform, new Vector3(0, 0, 5));
        Build.Add<Animator>(reticle);
        Build.Add<SpriteRenderer>(reticle, r => r.enabled = false);
        reticle.SetActive(false);
        Build.Add<CameraFollowTELRILIN>(rig, c =>
        {
            c.CameraObj = cam;
            c.fxCam = fx;
            c.UI_TargetReticle = reticle;
            c.unfocusedDistance = new Vector3(0, 3, 0);
            c.focusedDistance = new Vector3(3, 2, 0);
            // The stage opens in the summon phase; leaving it (SummonStoreManager, DialogEvent.UnTrig) clears this.
            c.isDialog = true;
        });
    }

    // ---------- stage session ----------

    /// <summary>The StageManager with the stage's StageInfo and the fade; its events show a text each.</summary>
    static void Stages(StageInfo info)
    {
        var fades = Build.Add<Canvas>(Build.Obj("Fades")).transform;
        fade = Build.Anim("Fade", fades);
        portalSwirl = Build.Anim("PortalSwirl", fades);
        gameOverFade = Build.Image("GameOverFade", fades).gameObject;
        gameOverFade.SetActive(false);
        SessionText = Build.Text("SessionText", fades, "Session start!").gameObject;
        SessionText.SetActive(false);
        KarmaFullText = Build.Text("KarmaFullText", fades, "Full karma!").gameObject;
        KarmaFullText.SetActive(false);
        GameObject session = SessionText, karma = KarmaFullText;
        Manager = Build.Add<StageManager>(Build.Obj("StageManager"), s =>
        {
            s.StageInf = info;
            s.phoneBooths = new Transform[0];
            s.fadeAnim = fade;
            s.gameSessionEvent = new UnityEvent();
            s.gameSessionEvent.AddListener(() => session.SetActive(true));
            s.fullKarmaEvent = new UnityEvent();
            s.fullKarmaEvent.AddListener(() => karma.SetActive(true));
        });
    }

    // ---------- HUD ----------

    static Sprite[] Sprites(string name, int n) => Enumerable.Range(1, n).Select(i => Build.Sprite(name + i)).ToArray();
    static AudioClip[] Clips(string name, int n) => Enumerable.Range(1, n).Select(i => Build.Clip(name + i)).ToArray();

    /// <summary>
    /// "EventSystem" with CharacterUI (UIElement finds it by that name), the GameInterface canvas with its
    /// meters, karma swirls and heads, weapon icon, heat bars and target name; Timer, ScoreManager, CharAvatar
    /// and the player's 3D face (Charexpression).
    /// </summary>
    static void Hud()
    {
        Interface = Build.Add<Canvas>(Build.Obj("GameInterface"));
        var hud = Interface.transform;

        // CharacterUI's object comes before the Timer's, so on a countdown stage the Timer is switched off
        // before its Start and only starts counting at GameStartEffect.
        var ev = Build.Obj("EventSystem");
        var timerText = Build.Text("TimerText", hud);
        var timerAnim = Build.Add<Animator>(timerText.gameObject);
        var timer = Build.Add<Timer>(Build.Obj("Timer"), x => x.timerText = timerText);

        var head = Build.Image("KarmaHead", hud);
        var swirls = Enumerable.Range(0, 4).Select(i =>
        {
            var img = Build.Image("KarmaSwirl" + i, hud);
            Build.Add<RotateImage>(img.gameObject, r => r.RotZ = 100f);
            return img.rectTransform;
        }).ToArray();
        swirls[1].gameObject.SetActive(false);

        var target = Build.Anim("TargetDisplay", hud);
        var wepIcon = Build.Image("WeaponIcon", hud);
        Build.Add<Animator>(wepIcon.gameObject);
        var wind = Build.Image("SpeedBoostWind", hud);
        Build.Add<Animator>(wind.gameObject);

        Build.Add<CharacterUI>(ev, u =>
        {
            u.StageLogo = Build.Image("StageLogo", hud);
            u.GeneralFade = fade;
            u.PortalSwirl = portalSwirl;
            u.GameOverFade = gameOverFade;
            u.timer = timer;
            u.timerAnim = timerAnim;
            u.SpeedBoostWind = wind;
            u.gameStartAnim = Build.Anim("GameStart", hud);
            u.gameStartSFX = Clips("gameStart0", 2);
            u.healthMeter = Build.Image("HealthMeter", hud);
            u.armorMeter = Build.Image("ArmorMeter", hud);
            u.karmaSwirls = swirls;
            u.SukiHead = head;
            u.SukiPleasures = Sprites("karmaHead0", 4);
            u.SukiSounds = Clips("karmaSound0", 3);
            u.WeaponIcoSprite = Fists.WeaponIcon;
            u.WeaponIcon = wepIcon;
            u.expFillMeter = Build.Image("ExpMeter", hud, 0f);
            u.LvDisplay = Build.Image("LevelDisplay", hud);
            u.LvlDispSprites = Sprites("lv", 3);
            u.overHeatBars = new[] { Build.Image("HeatBarBack", hud), Build.Image("HeatBar", hud, 0f) };
            u.TargetDisplay = target;
            u.TargetName = Build.Text("TargetName", target.transform);
            u.FreecamDisp = Build.Image("FreecamDisplay", hud);
            u.VelocityDisp = Build.Text("Velocity", hud);
        });

        var combo = Build.Anim("ComboDisplay", hud);
        var score = Build.Obj("ScoreManager");
        Build.Add<ScoreManager>(score, s =>
        {
            s.scoreText = Build.Text("Score", hud, "0");
            s.comboNameText = Build.Text("ComboName", combo.transform);
            s.comboPointText = Build.Text("ComboPoints", combo.transform);
            s.comboDisplayAnim = combo;
            s.chainColor = Color.yellow;
            s.normalColor = Color.white;
            s.chainMeter = Build.Image("ChainMeter", hud, 0f);
            s.aSrc = Build.Source(score);
        });

        Build.Add<CharAvatar>(Build.Obj("CharAvatar"), a =>
        {
            a.CharAv = Build.Image("Avatar", hud);
            a.avElements = Common.Characters.Select(c => new CharAvElements
            {
                Idle = Build.Sprite(c.name + "_idle"), altIdle = Build.Sprite(c.name + "_altIdle"),
                blink = Sprites(c.name + "_blink0", 3), angry = Sprites(c.name + "_angry0", 2), hurt = Sprites(c.name + "_hurt0", 2)
            }).ToArray();
        });

        var face = Build.Obj("PlayerFace", hud);
        var idle = Build.Material("face_idle");
        Build.Add<MeshRenderer>(face, r => r.sharedMaterial = idle);
        Build.Add<Charexpression>(face, e =>
        {
            e.isPlayer = true;
            e.idle = idle;
            e.blink = Build.Material("face_blink");
            e.happy = Build.Material("face_happy");
            e.angry = Build.Material("face_angry");
            e.hurt = Build.Material("face_hurt");
        });
    }

    /// <summary>WeaponInventory: the wheel (five slots, rings and level tags), the switch icon and number keys.</summary>
    static void Weapons()
    {
        var wheel = Build.Add<Canvas>(Build.Obj("WeaponWheel")).gameObject;
        var switchAnim = Build.Anim("WeaponSwitch", Interface.transform);
        Build.Add<WeaponInventory>(Build.Obj("WeaponInventory"), w =>
        {
            w.wepSlots = Enumerable.Range(0, 5).Select(i => Build.Image("WepSlot" + i, wheel.transform)).ToArray();
            w.wepSlots[0].sprite = Fists.WeaponIcon;
            w.wepRing = Enumerable.Range(0, 5).Select(i => Build.Image("WepRing" + i, wheel.transform)).ToArray();
            w.lvlTags = Enumerable.Range(0, 5).Select(i => Build.Obj("LvlTag" + i, wheel.transform)).ToArray();
            w.lvlNums = w.lvlTags.Select(g => Build.Image("LvlNum", g.transform)).ToArray();
            w.lvlNumGFX = Sprites("lvlNum", 3);
            w.wepInvCanvas = wheel;
            w.wepInvAnim = Build.Add<Animator>(wheel);
            w.wepSwitchAnim = switchAnim;
            w.wepSwitchIco = Build.Image("WeaponSwitchIcon", switchAnim.transform);
            w.unSelectedSlot = Color.grey;
            w.selectedSlot = Color.white;
            w.overheatedSlot = Color.red;
            w.selectGFX = Build.Image("WheelSelect", wheel.transform);
            w.pointer = Build.Image("WheelPointer", wheel.transform);
        });
    }

    /// <summary>NotorietyManager with its five stars and star sounds.</summary>
    static void Notoriety()
    {
        var stars = Build.Anim("Stars", Interface.transform);
        var go = Build.Obj("NotorietyManager");
        var empty = Build.Sprite("star_empty");
        Build.Add<NotorietyManager>(go, n =>
        {
            n.stars = Enumerable.Range(0, 5).Select(i => Build.Add<Image>(Build.Obj("Star" + i, stars.transform), s => s.sprite = empty)).ToArray();
            n.unfilledStar = empty;
            n.filledStar = Build.Sprite("star_filled");
            n.starAnim = stars;
            n.aSrc = Build.Source(go);
            n.starSFX = Clips("star0", 5);
        });
    }

    /// <summary>The summon shop (four slots, weapon preview, scrolling texts) and the glyph that spawns pickups.</summary>
    static void Summon()
    {
        var shop = Build.Add<Canvas>(Build.Obj("SummonShopCanvas"));
        var display = Build.Add<Canvas>(Build.Obj("WeaponDisplayCanvas"));
        var preview = Build.Obj("WeaponPreview", display.transform);
        Build.Add<SummonStoreManager>(Build.Obj("SummonStoreManager"), s =>
        {
            s.summonShopCanvas = shop;
            s.wepDisplayCanvas = display;
            s.gameInterfaceCanvas = Interface;
            s.weaponSlots = Enumerable.Range(0, 4).Select(i => Build.Image("SummonSlot" + i, shop.transform)).ToArray();
            s.selectGFX = Build.Image("SummonSelect", shop.transform);
            s.emptySlot = Build.Sprite("slot_empty");
            s.selectedSlot = Color.white;
            s.unSelectedSlot = Color.grey;
            s.weaponMeshes = new List<Mesh>();
            s.weaponMeshFilter = Build.Add<MeshFilter>(preview);
            s.weaponMeshRend = Build.Add<MeshRenderer>(preview);
            s.weaponName = Build.Text("SummonWeaponName", shop.transform);
            s.weaponDescription = Build.Text("SummonWeaponDescription", shop.transform);
            // Indices into the unlocked weapons (Blaster, Snowball Gun, Launcher, Ice Blade, Wick): one each, the Snowball Gun
            // left to cycle to; selectedWeapons holds the same weapons, since the shop only fills the slots the player visits.
            s.setSelections = new[] { 0, 2, 3, 4 };
            var unlocked = Common.Weapons.Where(w => !w.startLocked).ToArray();
            s.selectedWeapons = s.setSelections.Select(i => unlocked[i]).ToArray();
        });

        var glyph = Build.Obj("SummonGlyph", null, new Vector3(0, 0, 30));
        var pickup = Build.Prefab("WeaponPickup", go =>
        {
            var rb = Build.Add<Rigidbody>(go);
            Build.Add<BoxCollider>(go, b => b.size = new Vector3(2, 2, 2));
            Build.Add<WeaponPickup>(go, p => p.pickupRB = rb);
        });
        Build.Add<SummonGlyph>(glyph, g =>
        {
            g.summonSpots = Enumerable.Range(0, 4).Select(i => Build.Obj("SummonSpot" + i, glyph.transform, new Vector3(-9 + 6 * i, 0, 0)).transform).ToArray();
            g.weaponPickupEntity = pickup;
            g.glyphAnim = Build.Add<Animator>(glyph);
        });
    }

    /// <summary>DialogManager with its box, prompt, text, actor name and face.</summary>
    static void DialogUI()
    {
        var canvas = Build.Add<Canvas>(Build.Obj("DialogCanvas"));
        var box = Build.Anim("DialogBox", canvas.transform);
        var prompt = Build.Obj("DialogPrompt", box.transform);
        prompt.SetActive(false);
        Build.Add<DialogManager>(Build.Obj("DialogManager"), d =>
        {
            d.gameInterface = Interface.gameObject;
            d.dialogCanvas = canvas;
            d.dialogBox = box.gameObject;
            d.dialogPrompt = prompt;
            d.dialogtext = Build.Text("DialogText", box.transform);
            d.ActorObj = Build.Obj("Actor", box.transform);
            d.ActorName = Build.Text("ActorName", box.transform);
            d.Facepic = Build.Image("Facepic", box.transform);
            d.TextSpeed = 0.03f;
        });
    }

    /// <summary>MusicManager: the stage source, the silent looping death track and the session playlist.</summary>
    static void MusicPlayer()
    {
        var go = Build.Obj("MusicManager");
        var death = Build.Add<AudioSource>(Build.Obj("DeathMusic", go.transform), s => { s.clip = Build.Clip("music_death", 30f); s.loop = true; });
        Music = Build.Add<MusicManager>(go, m =>
        {
            m.aSrc = Build.Source(go);
            m.deathASRC = death;
            // Three short placeholder tracks, so the playlist's turn and wrap show within seconds.
            m.sessionTracks = new[] { Build.Clip("music_session01", 3f), Build.Clip("music_session02", 3f), Build.Clip("music_session03", 3f) };
            m.IntroTrack = Build.Clip("music_intro", 10f);
        });
    }

    /// <summary>PauseMenu: the menu animator and the two control sheets.</summary>
    static void PauseUI()
    {
        var canvas = Build.Add<Canvas>(Build.Obj("PauseCanvas"));
        var menu = Build.Anim("PauseMenuPanel", canvas.transform);
        var joypad = Build.Obj("JoypadControls", menu.transform);
        var keyboard = Build.Obj("KeyboardControls", menu.transform);
        joypad.SetActive(false);
        keyboard.SetActive(false);
        Pause = Build.Add<PauseMenu>(Build.Obj("PauseMenu"), p =>
        {
            p.PMenu = menu.transform;
            p.JoypadCtrlDisplay = joypad.transform;
            p.KeyboardCtrlDisplay = keyboard.transform;
        });
    }
}

public static partial class Common
{
    static partial void MoreResources()
    {
        EngineHost.AddResource("resource_player/Player", Stage.PlayerPrefab);
    }
}
