// Jobs 8 (stage session and HUD), 9 (on foot), 10 (climbing), 11 (hoverboard) and 14 (score) in Scene_GlacierPark.
using System.Linq;
using UnityEngine;
using Xunit;

public class StageTests : GameTest
{
    static Player P => Player.current;
    static Target SessionTarget => Find("SessionTarget").GetComponent<Target>();

    /// <summary>Loads stage 1 and closes the summon shop that opens at stage start, handing control back.</summary>
    static void Begin()
    {
        Load("Scene_GlacierPark");
        Wait(0.2f);
        Do("press Interact", "wait 0.3");
    }

    /// <summary>The first attack of the fists, with the hit event its animation would send.</summary>
    static void Punch()
    {
        Do("press Fire1");
        P.playerFists.Attack();
    }

    static void NoErrors() => Assert.DoesNotContain(EngineHost.Log, l => l.StartsWith("error"));

    // ---------- job 8 ----------

    [Fact]
    public void StageSessionStartsOnTheFirstHitAndTheHudFollowsThePlayer()
    {
        Begin();
        var ui = CharacterUI.current;
        Assert.Contains("OpenFade", StageManager.current.fadeAnim.Triggers);
        Assert.Equal(100f, P.maxKarma);
        Assert.Equal(-30, GameManager.instance.FallResetDistance);
        Assert.Contains("enableTimer", ui.timerAnim.Triggers);

        // Count-up timer: minutes and seconds joined by ":".
        Timer.current.startTime = Time.time - 125f;
        Wait(0.1f);
        Assert.StartsWith("2:5.", Timer.current.timerText.text);

        int sessions = 0, fullKarma = 0;
        StageManager.current.gameSessionEvent.AddListener(() => sessions++);
        StageManager.current.fullKarmaEvent.AddListener(() => fullKarma++);
        Assert.False(GameManager.instance.gameSessionStarted);
        Punch();
        Punch();
        Wait(0.1f);
        Assert.True(GameManager.instance.gameSessionStarted);
        Assert.Single(ui.gameStartAnim.Triggers, "gameStart");
        Assert.Equal(1, sessions);
        Assert.True(Find("SessionText").activeSelf);
        Assert.Equal("Ice Block", ui.TargetName.text);
        Assert.True(ui.TargetDisplay.GetBool("enabled"));
        Wait(1.8f);
        Assert.False(ui.TargetDisplay.GetBool("enabled"));

        // Karma heads at 20 %, 50 % and 100 %; the full karma event fires once.
        Assert.Equal(ui.SukiPleasures[0], ui.SukiHead.sprite);
        P.GainKarma(20f - P.currentKarma);
        Wait(0.05f);
        Assert.Equal(ui.SukiPleasures[1], ui.SukiHead.sprite);
        Assert.True(ui.karmaSwirls[1].gameObject.activeSelf);
        P.GainKarma(50f - P.currentKarma);
        Wait(0.05f);
        Assert.Equal(ui.SukiPleasures[2], ui.SukiHead.sprite);
        P.GainKarma(60f);
        Wait(0.1f);
        P.GainKarma(10f);
        Wait(0.1f);
        Assert.Equal(ui.SukiPleasures[3], ui.SukiHead.sprite);
        Assert.Equal(1, fullKarma);
        Assert.Equal(1, sessions);

        // Damage: the hurt face, and the health and armor meters ease to their new values.
        P.RecieveDamage(30, Player.KnockbackTypes.None, true);
        var avatar = CharAvatar.current;
        Assert.Equal(avatar.avElements[P.currentCharacter].hurt[0], avatar.CharAv.sprite);
        Wait(0.05f);
        var face = Find("PlayerFace");
        Assert.Equal("face_hurt", face.GetComponent<Renderer>().sharedMaterial?.name + " " + P.isInvincible + face.activeInHierarchy);
        float eased = ui.healthMeter.fillAmount;
        Assert.InRange(eased, 69f / 99f + 0.01f, 0.999f);
        Wait(1f);
        Assert.Equal(69f / 99f, ui.healthMeter.fillAmount, 2);
        Assert.Equal(15f / 100f, ui.armorMeter.fillAmount, 2);
        NoErrors();
    }

    [Fact]
    public void CountdownStageCountsWholeSecondsFromTheSessionStartFlashesUnderSixAndEndsRed()
    {
        UnityEngine.SceneManagement.SceneManager.LoadScene("Scene_GlacierPark");
        Stage.Manager.StageInf.isCountDown = true;
        Stage.Manager.StageInf.stageTime = 8f;
        Wait(0.2f);
        Do("press Interact", "wait 0.3");
        var timer = Timer.current;
        Assert.False(timer.enabled);
        Wait(2f);
        Assert.Equal("", timer.timerText.text);

        Punch();
        Assert.True(timer.enabled);
        Wait(0.5f);
        Assert.Equal("0:8", timer.timerText.text);
        Wait(1f);
        Assert.Equal("0:7", timer.timerText.text);
        Wait(2f);
        Assert.Equal("0:5", timer.timerText.text);
        Assert.True(Reported("sound", "countdown"));
        Wait(5f);
        Assert.Equal("0:0", timer.timerText.text);
        Assert.Equal(Color.red, timer.timerText.color);
        NoErrors();
    }
}
