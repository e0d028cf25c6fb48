/*
 * Drives the stage-select, character-select, pause, portal and reset-portal flows through scripted
 * input and timed waits, then checks selection fields, active UI objects, reported scenes and
 * sounds, and counted engine log entries. Each test loads its own scene first. The helpers at the
 * top wrap common input scripts and follow each step with a 0.45 s wait. GameManager.instance is
 * read across loads, so several tests also check that one instance persists and carries setStage
 * and pause state from scene to scene.
 */
using System.Linq;
using UnityEngine;
using UnityEngine.UI;
using Xunit;

public class FlowTests : GameTest
{
    /// <summary>
    /// Looked up on every access, so it refers to the manager in the scene loaded at that moment.
    /// </summary>
    static StageSelectManager Select => Object.FindObjectOfType<StageSelectManager>();
    static CharacterSelection Chars => Object.FindObjectOfType<CharacterSelection>();
    static void Right() => Do("press Horizontal", "wait 0.45");
    /// <summary>
    /// A left step needs a negative axis value, which press does not give in these scripts, so the
    /// axis is held at -1 briefly and released.
    /// </summary>
    static void Left() => Do("hold Horizontal -1", "wait 0.02", "release Horizontal", "wait 0.45");
    static void Press(string name) => Do("press " + name, "wait 0.45");
    /// <summary>
    /// Counts exact matches, so a test can check how many times a sound played or a scene loaded.
    /// </summary>
    static int Count(string entry) => EngineHost.Log.Count(l => l == entry);
    static bool Active(string name) => Find(name).activeInHierarchy;

    /// <summary>
    /// Loads the first stage and fails if the load left any log line starting with "error".
    /// </summary>
    static void LoadStage()
    {
        Load("Scene_GlacierPark");
        Wait(0.5f);
        Assert.DoesNotContain(EngineHost.Log, l => l.StartsWith("error"));
    }

    [Fact]
    public void StageSelectStepsToAStageAndMissionThenLoadsTheHub()
    {
        Load("Scene_StageSelect");
        var text = Find("DistrictText").GetComponent<Text>();
        // A press in the first 0.3 s after loading leaves the district at 0; once 0.45 s have
        // passed in total, a step is accepted.
        Do("press Horizontal", "wait 0.3");
        Assert.Equal(0, Select.districtSelect);
        Wait(0.15f);
        Right();
        // District 1 is expected to show "Neon Row" in magenta.
        Assert.Equal((1, "Neon Row", Color.magenta), (Select.districtSelect, text.text, text.color));
        Left();
        // Back on district 0, Jump enters its stage list, which sets condition 1.
        Press("Jump");
        Assert.Equal(1, Select.currentCondition);
        Right();
        Assert.Equal(1, Select.stageSelect);
        // Jump on a stage opens the mission screen; Interact closes it again without leaving the
        // stage list.
        Press("Jump");
        Assert.True(Active("MissionSelectScreen"));
        Press("Interact");
        Assert.Equal((1, false), (Select.currentCondition, Active("MissionSelectScreen")));
        // The first Jump reopens the mission screen and the second picks a mission; the hub load
        // is reported between 0.85 s and 0.95 s after the pick.
        Press("Jump");
        Do("press Jump", "wait 0.85");
        Assert.False(Reported("scene", "Scene_SukiHub"));
        Wait(0.1f);
        Assert.True(Reported("scene", "Scene_SukiHub"));
        // Stage index 1 is stored as setStage 2.
        Assert.Equal(2, GameManager.instance.setStage);
    }

    [Fact]
    public void StageSelectWrapsEntersOnlyDistrictsZeroAndThreeAndGoesBack()
    {
        Load("Scene_StageSelect");
        Wait(0.45f);
        // Left from district 0 wraps to the last district, 3, and Right wraps back to 0.
        Left();
        Assert.Equal((3, "Central City"), (Select.districtSelect, Select.districtText.text));
        Right();
        Assert.Equal(0, Select.districtSelect);
        Right();
        Right();
        // District 2 does not open a stage list, so the condition stays 0; district 3 does.
        Press("Jump");
        Assert.Equal((2, 0), (Select.districtSelect, Select.currentCondition));
        Right();
        Press("Jump");
        Assert.Equal(1, Select.currentCondition);
        // Left from stage 0 lands on stage 1, so the stage index wraps as well.
        Left();
        Assert.Equal(1, Select.stageSelect);
        // Cancel leaves the stage list and resets both condition and stage to 0.
        Press("Cancel");
        Assert.Equal((0, 0), (Select.currentCondition, Select.stageSelect));
    }

    [Fact]
    public void StageSelectDebugKeysLoadTheStages()
    {
        Load("Scene_StageSelect");
        // B and C load a test scene and the first stage straight away, each from a fresh
        // stage-select load.
        Do("press B", "wait 0.1");
        Assert.Equal("Scene_NpcTest", Scene);
        Load("Scene_StageSelect");
        Do("press C", "wait 0.1");
        Assert.Equal("Scene_GlacierPark", Scene);
    }

    [Fact]
    public void CharacterSelectPicksTheStagePlayer()
    {
        Load("Scene_SukiHub");
        GameManager.instance.setStage = 1;
        // The bars show character 1's stats while the canvas is still hidden.
        Assert.False(Active("CharSelectCanvas"));
        Assert.Equal(Scenes.CharStats[1].movementStat, Find("MovementBar").GetComponent<Image>().fillAmount);
        Do("press Jump", "wait 0.1");
        Assert.True(Active("CharSelectCanvas"));
        // One step right reaches character 2, the right end, so the right arrow hides.
        Do("press Horizontal", "wait 0.7");
        Assert.Equal(2, Chars.CurrentSelection);
        Assert.False(Active("RightArrow"));
        // The endurance bar still shows character 1 right after the step and switches to character
        // 2 within a further 0.15 s.
        Assert.Equal(Scenes.CharStats[1].enduranceStat, Find("EnduranceBar").GetComponent<Image>().fillAmount);
        Wait(0.15f);
        Assert.Equal(Scenes.CharStats[2].enduranceStat, Find("EnduranceBar").GetComponent<Image>().fillAmount);
        // Another right press at the end keeps the selection at 2.
        Do("press Horizontal", "wait 0.9");
        Assert.Equal(2, Chars.CurrentSelection);
        // The pick plays both selection sounds and fires charSelected; the stage load is reported
        // only between 3.4 s and 3.6 s, and the spawned player uses Characters[2] shortly after.
        Do("press Jump", "wait 3.4");
        Assert.True(Reported("sound", "Rilin_selected") && Reported("sound", "charSelect"));
        Assert.Contains("charSelected", Chars.charAnim[2].Triggers);
        Assert.False(Reported("scene", "Scene_GlacierPark"));
        Wait(0.2f);
        Assert.Equal("Scene_GlacierPark", Scene);
        Wait(0.2f);
        Assert.Same(Common.Characters[2], Player.current.charInf);
    }

    // A step and a pick on one frame: the direction held through the load delay no longer changes the pick.
    [Fact]
    public void CharacterSelectKeepsThePickedCharacterWhileADirectionIsHeldDuringTheLoad()
    {
        Load("Scene_SukiHub");
        GameManager.instance.setStage = 1;
        // The first Jump only skips the intro; the pick comes before the canvas would open by itself.
        Do("press Jump", "wait 0.1");
        var picked = Chars.charAnim[2];
        // All inputs go in together: right held, Jump pressed, then the axis flipped to left for
        // the whole 3.6 s wait.
        Do("hold Horizontal", "press Jump", "hold Horizontal -1", "wait 3.6", "release Horizontal");
        Assert.True(Reported("sound", "Rilin_selected"));
        Assert.Contains("charSelected", picked.Triggers);
        // The single switch sound comes from the one right step, and the stored selection stays 2
        // despite the held left.
        Assert.Equal(1, Count("sound: charSelectSwitch"));
        Assert.Equal("Scene_GlacierPark", Scene);
        Assert.Equal(2, GameManager.instance.selectedCharacter);
        Wait(0.2f);
        Assert.Same(Common.Characters[2], Player.current.charInf);
    }

    [Fact]
    public void CharacterSelectOpensByItselfAndStopsAtTheLeftEnd()
    {
        Load("Scene_SukiHub");
        // The canvas opens by itself between 2.7 s and 2.85 s after the hub loads.
        Wait(2.7f);
        Assert.False(Active("CharSelectCanvas"));
        Wait(0.15f);
        Assert.True(Active("CharSelectCanvas"));
        // Two seconds of held left reach 0 with only one switch sound and stop there, and no pick
        // is made.
        Do("hold Horizontal -1", "wait 2", "release Horizontal", "wait 1");
        Assert.Equal(0, Chars.CurrentSelection);
        Assert.Equal(1, Count("sound: charSelectSwitch"));
        Assert.False(Active("LeftArrow"));
        Assert.True(Active("RightArrow"));
        Assert.False(Reported("sound", "charSelect"));
    }

    [Fact]
    public void GameManagerSurvivesLoadsReloadsTheStageAndReturnsToTheMenu()
    {
        // A stored 2 under that name makes Gotch appear after the three other characters in the
        // unlocked list.
        PlayerPrefs.SetInt("Gotch", 2);
        LoadStage();
        var gm = GameManager.instance;
        Assert.Equal(new[] { "Suki", "Tel", "Rilin", "Gotch" }, gm.charPrefs.unlockedCharacters.Select(c => c.CharacterName));
        // Unlocked weapons are exactly the bank entries not marked startLocked, and each locked
        // weapon has 1 stored under its name.
        Assert.Equal(gm.weaponPrefs.WeaponsBank.Where(w => !w.startLocked), gm.weaponPrefs.unlockedWeapons);
        Assert.All(gm.weaponPrefs.lockedWeapons, w => Assert.Equal(1, PlayerPrefs.GetInt(w.WeaponName)));
        // Keyboard Vertical and Fire3 feed vert and sprint as 1.
        Do("hold Vertical 1", "hold Fire3", "wait 0.05");
        Assert.Equal((1f, 1f), (gm.vert, gm.sprint));
        // After F1 switches to joypad mode, vert reads the left stick's -0.5 instead of the
        // keyboard axis that is still held.
        EngineHost.Hold("Joy_LStick Vertical", -0.5f);
        Do("press F1", "wait 0.05");
        Assert.Equal((true, -0.5f), (gm.UsingJoyPad, gm.vert));
        EngineHost.Release("Joy_LStick Vertical");
        Do("release Vertical", "release Fire3");
        // Submit reloads the stage, giving a second scene entry, and only the one GameManager
        // exists afterwards.
        Do("press Submit", "wait 0.1");
        Assert.Equal(2, Count("scene: Scene_GlacierPark"));
        Assert.Same(gm, Object.FindObjectsOfType<GameManager>().Single());
        // Cancel pauses with timeScale 0; F2 then goes to the main menu, resetting setStage to 0
        // and timeScale to 1 on the same instance.
        Do("press Cancel");
        Assert.Equal(0f, Time.timeScale);
        Do("press F2", "wait 0.1");
        Assert.Equal(("Scene_MainMenu", 0, 1f), (Scene, gm.setStage, Time.timeScale));
        Assert.Same(gm, GameManager.instance);
    }

    [Fact]
    public void CancelPausesWithTheKeyboardSheetAndResumes()
    {
        LoadStage();
        var menu = Find("PauseMenuPanel").GetComponent<Animator>();
        // The first Cancel stops time, sets both pause flags, shows the keyboard sheet and frees
        // the cursor; the second undoes all of it and locks and hides the cursor again.
        Do("press Cancel", "wait 0.1");
        Assert.Equal(0f, Time.timeScale);
        Assert.True(menu.GetBool("isPaused") && GameManager.instance.isPaused);
        Assert.True(Active("KeyboardControls"));
        Assert.False(Active("JoypadControls"));
        Assert.Equal((CursorLockMode.None, true), (Cursor.lockState, Cursor.visible));
        Do("press Cancel", "wait 0.1");
        Assert.Equal(1f, Time.timeScale);
        Assert.False(menu.GetBool("isPaused") || GameManager.instance.isPaused);
        Assert.Equal((CursorLockMode.Locked, false), (Cursor.lockState, Cursor.visible));
    }

    [Fact]
    public void PauseShowsTheJoypadSheetInJoypadModeAndNotWhenDead()
    {
        LoadStage();
        // F1 and Cancel together pause with the joypad sheet in place of the keyboard one.
        Do("press F1", "press Cancel", "wait 0.1");
        Assert.True(Active("JoypadControls"));
        Assert.False(Active("KeyboardControls"));
        Do("press Cancel", "wait 0.1");
        // With the player dead, Cancel no longer pauses.
        Player.current.isDead = true;
        Do("press Cancel", "wait 0.1");
        Assert.Equal(1f, Time.timeScale);
        Assert.False(GameManager.instance.isPaused);
    }

    [Fact]
    public void PortalFreezesTimeThenLoadsTheResults()
    {
        LoadStage();
        var player = Player.current;
        // At (-35, 2, 0) the player touches the portal: within 0.05 s the swirl is enabled, time
        // stops and the enter sound plays.
        player.transform.position = new Vector3(-35, 2, 0);
        Wait(0.05f);
        Assert.Contains("enable", CharacterUI.current.PortalSwirl.Triggers);
        Assert.Equal(0f, Time.timeScale);
        Assert.True(Reported("sound", "portal_enter"));
        // The results scene loads between 0.95 s and 1.05 s after entry, and time runs again
        // there.
        Wait(0.9f);
        Assert.Equal("Scene_GlacierPark", Scene);
        Wait(0.1f);
        Assert.Equal("Scene_ResultsScreen", Scene);
        Assert.Equal(1f, Time.timeScale);
        Wait(0.05f);
        Assert.Contains("poleDance", Object.FindObjectOfType<ResultScreenManager>().sukiAnim.Triggers);
    }

    // A reset portal resets the stage for the player only, not for a body that stays inside it.
    [Fact]
    public void ResetPortalReloadsTheStageOnlyForThePlayer()
    {
        LoadStage();
        var crate = Find("IceCrate");
        // A 12-unit trigger box centred on the crate, so the crate starts inside the portal.
        var portal = Build.Box("ResetPortal", null, crate.transform.position, new Vector3(12, 8, 12), trigger: true).gameObject;
        Build.Add<Portal>(portal, p => p.ResetStage = true);
        Wait(0.2f);
        // With only the crate inside, the stage has loaded once and both objects still exist.
        Assert.Equal(1, Count("scene: Scene_GlacierPark"));
        Assert.True(crate != null && portal != null);
        // Five units along -z from the crate's centre is still inside the 12-unit box.
        Put(crate.transform.position + new Vector3(0, 0, -5));
        Wait(0.2f);
        Assert.Equal(2, Count("scene: Scene_GlacierPark"));
        // The reload destroys the built portal, which Unity's == null reports.
        Assert.True(portal == null);
    }
}
