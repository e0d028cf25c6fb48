// Scene_SukiHub: the character select (CharacterSelection) with a logo, stats and model animator per
// selectable character, its canvas, arrows, stat bars, fade and loading logo; Jump skips the intro (CameraSkip).
using System.Linq;
using UnityEngine;

public static partial class Scenes
{
    /// <summary>Menu stats of the selectable characters 0..2 (the unlocked ones of Common.Characters).</summary>
    public static readonly CharSelectStats[] CharStats =
    {
        new CharSelectStats { movementStat = 0.6f, enduranceStat = 0.5f, hoverskillStat = 0.8f },
        new CharSelectStats { movementStat = 0.8f, enduranceStat = 0.4f, hoverskillStat = 0.6f },
        new CharSelectStats { movementStat = 0.4f, enduranceStat = 0.9f, hoverskillStat = 0.5f },
    };

    static partial void SukiHub()
    {
        Common.Managers();
        var root = Build.Obj("Canvas").transform;
        // Only the first CharStats.Length characters are offered, so logos, sounds, stats and
        // animators all stay index-aligned with chars. A shorter Common.Characters gives fewer of
        // each.
        var chars = Common.Characters.Take(CharStats.Length).ToArray();
        var logo = Build.Image("LoadingLogo", root).gameObject;
        var canvas = Build.Obj("CharSelectCanvas", root);
        var select = Build.Add<CharacterSelection>(Build.Obj("CharacterSelection"), c =>
        {
            // This is the highest selectable index: three characters give 2.
            c.maxCharacters = chars.Length - 1;
            c.charSelectCanvas = canvas;
            c.leftSelectArrow = Build.Image("LeftArrow", canvas.transform).gameObject;
            c.rightSelectArrow = Build.Image("RightArrow", canvas.transform).gameObject;
            c.fadeAnim = Build.Anim("Fade", root);
            c.loadingLogo = logo;
            c.charLogos = chars.Select(ch => Build.Sprite(ch.CharacterName + "_logo")).ToArray();
            c.charLogo = Build.Image("CharLogo", canvas.transform);
            // This must come after charLogos is filled, since it reads the entry at
            // CurrentSelection.
            c.charLogo.sprite = c.charLogos[c.CurrentSelection];
            c.charLogoAnim = c.charLogo.gameObject.AddComponent<Animator>();
            // The three stat bars start empty, with a fill of 0.
            c.movementStatBar = Build.Image("MovementBar", canvas.transform, 0f);
            c.enduranceStatBar = Build.Image("EnduranceBar", canvas.transform, 0f);
            c.hoverskillStatBar = Build.Image("HoverskillBar", canvas.transform, 0f);
            c.statAnim = Build.Anim("Stats", canvas.transform);
            c.charSelectedSFX = chars.Select(ch => Build.Clip(ch.CharacterName + "_selected", 1f)).ToArray();
            c.dontTellNate = Build.Clip("dontTellNate", 1f);
            // ToArray gives the selection its own array, so replacing entries there leaves
            // Scenes.CharStats as it is.
            c.charStats = CharStats.ToArray();
            // One animator per character, each on its own root object named hub_ plus the
            // character's name.
            c.charAnim = chars.Select(ch => Build.Anim("hub_" + ch.CharacterName, null)).ToArray();
        });
        var cam = Build.Obj("CameraRig");
        // The camera rig carries both the animator handed to the selection and the CameraSkip that
        // points back at it.
        select.camAnim = Build.Add<Animator>(cam);
        Build.Add<CameraSkip>(cam, s => s.charSelection = select);
    }
}
