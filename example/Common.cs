// What every scene holds: the persistent managers (GameManager, AudioManager) with their banks, and the
// prefabs the scripts load from Resources. Built in code, in their plainest form.
using System.Collections.Generic;
using System.Linq;
using UnityEngine;

public static partial class Common
{
    /// <summary>Every sound name the scripts play through AudioManager; the loops among them loop.</summary>
    public static readonly string[] SoundNames =
    {
        "charSelect", "charSelectSwitch", "countdown", "destructible_dmg", "dialogbox_endSentence", "dialogbox_enter",
        "climbInit", "exppickup", "focus_off", "focus_on", "gameOver", "hover_driftspin", "hover_groundGrind",
        "hover_jumpdash", "hover_strafe", "hover_thud", "hoverboardRustle", "hovergrind_disconnect",
        "hovergrind_init", "hovergrind_loop", "hovertoggle_off", "hovertoggle_on", "inspect", "kickSFX", "menuConfirm",
        "menuSelect", "menu_byebye", "playerHurt", "playerspawn", "punchSFX", "speedboost", "summonSelect",
        "summonSelect02", "wepMenu", "wepSelect"
    };
    /// <summary>The sounds that play until stopped by name (rail grind, ground grind, drift spin).</summary>
    public static readonly string[] LoopNames = { "hovergrind_loop", "hover_groundGrind", "hover_driftspin" };

    static List<CharacterInfo> characters;
    /// <summary>The character bank, made once per run so the kept GameManager and later scenes agree.</summary>
    public static List<CharacterInfo> Characters => characters ??= new List<CharacterInfo>
    {
        Character("Suki", 0, false), Character("Tel", 1, false), Character("Rilin", 2, false), Character("Gotch", 3, true)
    };

    static CharacterInfo Character(string name, int flag, bool locked) => Build.Asset<CharacterInfo>(name, c =>
    {
        c.CharacterName = name;
        c.AvatarFlag = flag;
        c.startLocked = locked;
        c.MenuPotrait = Build.Sprite(name + "_portrait");
        c.PlayerModel = PlayerModel(c);
        c.GroundOffset = 1f;
        c.HoverOffset = 0.6f;
        c.footstep = Build.Clip(name + "_footstep", 0.2f);
        c.thud = Build.Clip(name + "_thud");
        c.cheer = Build.Clip(name + "_cheer");
        c.jumpSFX = new[] { Build.Clip(name + "_jump01"), Build.Clip(name + "_jump02") };
        c.hurtSFX = new[] { Build.Clip(name + "_hurt01"), Build.Clip(name + "_hurt02") };
        c.deathSFX = Build.Clip(name + "_death", 1f);
        c.HoverInit = Build.Clip(name + "_hoverInit");
        c.HoverDisable = Build.Clip(name + "_hoverDisable");
        c.HoverSprint = Build.Clip(name + "_hoverSprint");
        // Movement stats that the asset defaults leave too small to board, drift or air dash, or (a jump of 10
        // stays within the ground check's reach for the first steps) to hold a jump higher.
        c.ftJumpStrength = 60;
        c.MaxSpeed = 350f;
        c.AccelerationRate = 5;
        c.DriftBoostRate = 2f;
        c.DriftTurnDrag = 50;
        c.HoverTurnDrag = 10f;
        c.DriftBoostMax = 100f;
        c.MaxJumps = 2;
    });

    /// <summary>A character's model: an Animator, its PlayerVisual, a renderer, the hoverboard trail and the
    /// CharacterSound that its clips' footstep events call.</summary>
    static GameObject PlayerModel(CharacterInfo character) => Build.Prefab("model_" + character.CharacterName, go =>
    {
        Build.Add<CharacterSound>(go, s => { s.character = character; s.climbStep = Build.Clip("climbStep", 0.2f); });
        var anim = Build.Add<Animator>(go);
        Build.Add<MeshRenderer>(go);
        var trail = Build.Obj("hoverTrail", go.transform);
        Build.Add<ParticleSystem>(trail);
        Build.Add<PlayerVisual>(go, v => { v.playerAnim = anim; v.hoverTrail = trail; });
    });

    /// <summary>The GameManager and AudioManager that each scene holds; the first ones survive loads.</summary>
    public static void Managers()
    {
        Build.Add<GameManager>(Build.Obj("GameManager"), gm =>
        {
            gm.charPrefs = new CharacterPrefs { CharacterBank = Characters.ToList(), lockedCharacters = new List<CharacterInfo>(), unlockedCharacters = new List<CharacterInfo>() };
            gm.weaponPrefs = new WeaponPrefs { WeaponsBank = Weapons.ToList(), lockedWeapons = new List<WeaponType>(), unlockedWeapons = new List<WeaponType>() };
        });
        var am = Build.Obj("AudioManager");
        Build.Source(am);
        Build.Add<AudioManager>(am, a => a.sounds = SoundNames.Select(n => new Sound
        {
            name = n, clip = Build.Clip(n, LoopNames.Contains(n) ? 2f : 0.5f), volume = 1f, pitch = 1f, priority = 128, loop = LoopNames.Contains(n)
        }).ToArray());
    }

    /// <summary>The prefabs that the scripts load from Resources, by path.</summary>
    public static void Resources()
    {
        EngineHost.AddResource("ObjectPooling/Internal/AudioPlayerObject", () => Build.Prefab("AudioPlayerObject", go =>
        {
            Build.Source(go);
            Build.Add<AudioPlayerDestroy>(go);
        }));
        EngineHost.AddResource("ObjectPooling/ObjectPool", () => Build.Prefab("ObjectPool", go =>
            Build.Add<ObjectPool>(go, p => p.objects = PoolObjects())));
        EngineHost.AddResource("resource_audio/AudioObj", () => Build.Prefab("AudioObj", go => Build.Source(go)));
        EngineHost.AddResource("resource_textMesh/3DtextDisp", () => Build.Prefab("3DtextDisp", go => { Build.Add<TextMesh>(go); Build.Add<DmgNum>(go); }));
        EngineHost.AddResource("resource_effects/particles/particle_flame", () => Build.Prefab("particle_flame", go => { Build.Add<ParticleSystem>(go); Build.Add<PositionSet>(go); }));
        MoreResources();
    }

    static partial void MoreResources();
}
