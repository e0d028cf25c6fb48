// The stage session and HUD, on foot, climbing, the hoverboard and the score in Scene_GlacierPark;
// the countdown stage is Scene_NpcTest.
using System.Linq;
using UnityEngine;
using Xunit;

public class StageTests : GameTest
{
    static Target SessionTarget => Find("SessionTarget").GetComponent<Target>();

    /// <summary>
    /// Loads stage 1, then closes the summon shop that opens at stage start, handing control back.
    /// </summary>
    static void Begin()
    {
        UnityEngine.SceneManagement.SceneManager.LoadScene("Scene_GlacierPark");
        Wait(0.2f);
        Do("press Interact", "wait 0.3");
        // Interact through the dialog that may follow the summon, until the HUD is back.
        for (int i = 0; i < 40 && !Stage.Interface.gameObject.activeSelf; i++) Do("press Interact", "wait 0.1");
        Assert.True(Stage.Interface.gameObject.activeSelf);
    }

    /// <summary>The first attack of the fists, with the hit event its animation would send.</summary>
    static void Punch()
    {
        Do("press Fire1");
        P.playerFists.Attack();
    }


    // ---------- stage session and HUD ----------

    [Fact]
    public void StageSessionStartsOnTheFirstHitAndTheHudFollowsThePlayer()
    {
        Begin();
        var ui = CharacterUI.current;
        Assert.Contains("OpenFade", StageManager.current.fadeAnim.Triggers);
        Assert.Equal(100f, P.maxKarma);
        Assert.Contains("enableTimer", ui.timerAnim.Triggers);

        // Count-up timer: minutes and seconds joined by ":".
        Timer.current.startTime = Time.time - 125f;
        Wait(0.1f);
        Assert.Equal("2:05", Timer.current.timerText.text);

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

        // Damage: the hurt face, and the health and armor meters ease to their new values.
        P.RecieveDamage(30, Player.KnockbackTypes.None, true);
        var avatar = CharAvatar.current;
        Assert.Equal(avatar.avElements[P.currentCharacter].hurt[0], avatar.CharAv.sprite);
        Wait(0.05f);
        var face = Find("PlayerFace");
        Assert.Same(face.GetComponent<Charexpression>().hurt, face.GetComponent<Renderer>().sharedMaterial);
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
        Load("Scene_NpcTest");
        Do("press Interact", "wait 2");
        var timer = Timer.current;
        Assert.False(timer.enabled);
        Assert.Equal("", timer.timerText.text);

        // The first hit, on the turret.
        Put(new Vector3(40, 2, -40));
        Punch();
        Assert.True(timer.enabled);
        Wait(0.5f);
        Assert.Equal("1:05", timer.timerText.text);
        Wait(1f);
        Assert.Equal("1:04", timer.timerText.text);
        // Each whole second ends on the frame after it, so sixty of them take 61 s.
        Wait(60f);
        Assert.Equal("0:05", timer.timerText.text);
        Assert.True(Reported("sound", "countdown"));
        Wait(5f);
        Assert.Equal("0:00", timer.timerText.text);
        Assert.Equal(Color.red, timer.timerText.color);
        NoErrors();
    }

    // ---------- on foot ----------

    [Fact]
    public void OnFootThePlayerStandsWalksAlongTheCameraSprintsJumpsAndSwitchesCharacter()
    {
        Begin();
        Assert.True(P.IsGrounded);
        Assert.Equal(2f, P.transform.position.y, 1);

        // The mouse turns the camera; walking forward then follows the camera's yaw.
        Do("hold Mouse X", "wait 0.3", "release Mouse X");
        float yaw = CameraFollowTELRILIN.current.rotY;
        Assert.InRange(yaw, 40f, 55f);
        var start = P.transform.position;
        Do("hold Vertical", "wait 0.5");
        var moved = P.transform.position - start;
        Assert.True(moved.magnitude > 3f);
        Assert.Equal(yaw, Mathf.Atan2(moved.x, moved.z) * Mathf.Rad2Deg, 0);

        // Crouch does not sprint on foot; Fire3 does, and it is faster.
        Do("hold Crouch", "wait 0.3");
        Assert.False(P.playerMov.isSprinting);
        float walk = P.playerRB.velocity.magnitude;
        Do("release Crouch", "hold Fire3", "wait 0.3");
        Assert.True(P.playerMov.isSprinting);
        Assert.True(P.playerRB.velocity.magnitude > walk + 3f);
        Do("release Fire3", "release Vertical", "wait 1");

        // Jump sets the jump speed with a jump sound; held Jump lifts further than a press.
        float Peak(string jump)
        {
            Do(jump + " Jump");
            float floor = 2f, top = 0f;
            for (int i = 0; i < 90; i++) { Wait(1 / 60f); top = Mathf.Max(top, P.transform.position.y - floor); }
            Do("release Jump", "wait 0.5");
            return top;
        }
        float pressed = Peak("press");
        Assert.Contains(EngineHost.Log, l => l == "sound: Tel_jump01" || l == "sound: Tel_jump02");
        float held = Peak("hold");
        Assert.InRange(pressed, 3f, 20f);
        Assert.True(held > pressed * 2f);
        Assert.True(P.IsGrounded);

        // The run clip's footstep event: the character's footstep, the board rustle and the dust cloud.
        P.playerModel.SendMessage("PlayFootstep");
        Assert.True(Reported("sound", "Tel_footstep"));
        Assert.True(Reported("sound", "hoverboardRustle"));
        Assert.True(P.playerFX.dustcloud.isPlaying);

        // J and K step through the unlocked characters, without wrapping.
        Assert.Equal("Tel", P.charInf.CharacterName);
        Do("press K");
        Assert.Equal("Rilin", P.charInf.CharacterName);
        Do("press K", "press J", "press J");
        Assert.Equal("Suki", P.charInf.CharacterName);
        Do("press J");
        Assert.Equal("Suki", P.charInf.CharacterName);
        NoErrors();
    }

    [Fact]
    public void DamageSplitsIntoArmorAndHealthGivesInvincibilityAndDeathFiresOnce()
    {
        Begin();
        P.Armor = 4;
        P.RecieveDamage(10, Player.KnockbackTypes.None, false);
        Assert.Equal((0, 93), (P.Armor, P.Health));
        Assert.True(Reported("sound", "playerHurt"));
        P.RecieveDamage(10, Player.KnockbackTypes.None, false);
        Assert.Equal((0, 93), (P.Armor, P.Health));
        Wait(1.4f);
        Assert.True(P.isInvincible);
        Wait(0.2f);
        Assert.False(P.isInvincible);

        // Armor takes 66 % rounded when it has enough: 10 takes 7 armor and 3 health.
        P.Armor = 20;
        P.RecieveDamage(10, Player.KnockbackTypes.None, false);
        Assert.Equal((13, 90), (P.Armor, P.Health));
        Wait(1.6f);

        P.RecieveDamage(500, Player.KnockbackTypes.None, true);
        Wait(0.5f);
        Assert.True(P.isDead);
        Assert.Single(EngineHost.Log, l => l == "sound: gameOver");
        Assert.True(CharacterUI.current.GameOverFade.activeSelf);
        Assert.False(GameManager.instance.gameSessionStarted);
        Assert.Equal((CursorLockMode.None, true), (Cursor.lockState, Cursor.visible));
        P.RecieveDamage(10, Player.KnockbackTypes.None, true);
        Wait(0.5f);
        Assert.Single(EngineHost.Log, l => l == "sound: gameOver");
        NoErrors();
    }

    [Fact]
    public void FallingBelowTheStagesFallResetReloadsTheStage()
    {
        Begin();
        Assert.Equal(-30, GameManager.instance.FallResetDistance);
        P.transform.position = new Vector3(500, 5, 500);
        Wait(0.5f);
        Assert.Single(EngineHost.Log, l => l == "scene: Scene_GlacierPark");
        Wait(2f);
        Assert.Equal(2, EngineHost.Log.Count(l => l == "scene: Scene_GlacierPark"));
        Assert.Equal(new Vector3(0, 2, 0), P.transform.position);
        NoErrors();
    }

    // ---------- climbing ----------

    static bool Climbing => P.playerMov.currentAction == PlayerMovement.OnFootAction.climbing;

    /// <summary>Strafes right from the spawn until the ladder's trigger takes the player (or 3 s pass).</summary>
    static void StrafeToLadder()
    {
        Do("hold Horizontal");
        for (int i = 0; i < 180 && !Climbing && P.transform.position.x < 21f; i++) Wait(1 / 60f);
        Do("release Horizontal");
    }

    [Fact]
    public void OnFootTheLadderClimbsUpFasterDownSidewaysAndLetsGoOnJumpOrAtTheTop()
    {
        Begin();
        StrafeToLadder();
        Assert.True(Climbing);
        Assert.Equal(90f, P.transform.eulerAngles.y, 1);

        Vector3 Climb(string hold, string seconds)
        {
            var from = P.transform.position;
            Do("hold " + hold, "wait " + seconds, "release " + hold.Split(' ')[0]);
            return P.transform.position - from;
        }
        Assert.Equal(6f, Climb("Vertical", "0.5").y, 1);
        Assert.True(P.playerRB.isKinematic);
        Assert.Equal(-6f, Climb("Vertical -1", "0.25").y, 1);
        var side = Climb("Horizontal", "0.25");
        Assert.Equal(-2f, side.z, 1);
        Assert.Equal(0f, side.y, 1);

        Do("press Jump", "wait 0.1");
        Assert.False(Climbing);
        Assert.False(P.playerRB.isKinematic);
        Assert.True(P.playerRB.velocity.x < 0f);

        // Back on the ladder (the landing stopped the re-arming of climbInit, so gravity now pulls against the
        // climb), climbing past its top lets go too.
        Do("wait 1.5");
        StrafeToLadder();
        Assert.True(Climbing);
        Do("hold Vertical");
        for (int i = 0; i < 180 && Climbing; i++) Wait(1 / 60f);
        Do("release Vertical");
        Assert.False(Climbing);
        Assert.True(P.transform.position.y > 16f);
        NoErrors();
    }

    [Fact]
    public void OnTheHoverboardTheLadderDoesNothing()
    {
        Begin();
        Do("press Hoverboard Toggle", "wait 1.5");
        Assert.True(P.EnableHBoard);
        Do("hold Horizontal");
        bool reached = false;
        for (int i = 0; i < 240 && !reached; i++) { Wait(1 / 60f); reached = P.transform.position.x > 18f; Assert.False(Climbing); }
        Do("wait 0.2");
        Assert.True(reached);
        Assert.False(Climbing);
        NoErrors();
    }

    // ---------- hoverboard ----------

    [Fact]
    public void HoverboardMountsDashesAcceleratesDriftsRamsGrindsAndDismounts()
    {
        Begin();
        Punch();
        Assert.True(GameManager.instance.gameSessionStarted);
        // Out to open ground, facing +z.
        P.transform.position = new Vector3(-300, 2.5f, -300);
        CameraFollowTELRILIN.current.rotY = 0f;
        Do("wait 0.5");

        Do("press Hoverboard Toggle", "wait 0.05");
        Assert.True(P.EnableHBoard);
        Assert.True(P.playerRB.velocity.y > 30f);
        Assert.True(Reported("sound", "hovertoggle_on"));
        Assert.Contains("hoverinit", P.playerVis.playerAnim.Triggers);

        // In the air Jump dashes forward, up to MaxJumps (2) times.
        Do("wait 0.2", "press Jump", "press Jump", "press Jump");
        Assert.Equal(2, P.jumps);
        Assert.Equal(2, EngineHost.Log.Count(l => l == "sound: hover_jumpdash"));
        Do("wait 2");
        Assert.True(P.IsGrounded);

        // Accel climbs to MaxSpeed with input and falls without.
        Do("hold Vertical", "wait 2");
        Assert.Equal(P.charInf.MaxSpeed, P.playerHov.accel);
        Do("release Vertical", "wait 0.1");
        Assert.InRange(P.playerHov.accel, 300f, 349f);

        // Steering with Jump held above speed 80 drifts, spins and fills the boost; no toggle meanwhile.
        Assert.True(P.playerRB.velocity.magnitude > 80f);
        Do("hold Horizontal", "hold Jump", "wait 2.5");
        Assert.True(P.playerHov.isDrifting);
        Assert.True(P.isSpinning);
        Assert.True(P.playerHov.DriftBoost > 70f);
        Assert.True(CameraFollowTELRILIN.current.camCounter > 15f);
        Do("press Hoverboard Toggle");
        Assert.True(P.EnableHBoard);

        // Releasing Jump spends the boost as a charge: Slingshot, a speed boost, and a ram of 10..24 on a target ahead.
        var ahead = Object.Instantiate(SessionTarget.gameObject, P.transform.position + new Vector3(0, 0, 40), Quaternion.identity).GetComponent<Target>();
        Do("wait 0.05");
        int bank = ScoreManager.current.scoreBank + ScoreManager.current.currentScore;
        Do("release Jump", "wait 0.3");
        Assert.False(P.playerHov.isDrifting);
        Assert.Equal(0f, P.playerHov.DriftBoost);
        Assert.True(Reported("sound", "speedboost"));
        Assert.InRange(ahead.Health, 50 - 24, 50 - 10);
        Assert.Equal(bank + 15 + 5, ScoreManager.current.scoreBank + ScoreManager.current.currentScore);

        // Crouch on the ground while moving grinds, with trick score.
        Do("release Horizontal", "hold Horizontal -1", "wait 0.5", "hold Crouch", "wait 0.3");
        Assert.True(P.playerHov.isGroundGrinding);
        Assert.Equal(0.78f, P.GetComponent<CapsuleCollider>().radius);
        Assert.StartsWith("Soulgrind", ScoreManager.current.comboNameText.text);

        // Toggling again dismounts.
        Do("release Horizontal", "release Crouch", "wait 0.05", "press Hoverboard Toggle", "wait 0.05");
        Assert.False(P.EnableHBoard);
        Assert.True(Reported("sound", "hovertoggle_off"));
        NoErrors();
    }

    // A second toggle within SwitchBuffer's half second is ignored; after it the toggle dismounts.
    [Fact]
    public void HoverboardToggleWaitsHalfASecondBeforeTogglingAgain()
    {
        Begin();
        Do("press Hoverboard Toggle", "wait 0.15", "press Hoverboard Toggle", "wait 0.05");
        Assert.True(P.EnableHBoard);
        Assert.False(Reported("sound", "hovertoggle_off"));
        Do("wait 0.4", "press Hoverboard Toggle", "wait 0.05");
        Assert.False(P.EnableHBoard);
        NoErrors();
    }

    // ---------- score ----------

    [Fact]
    public void ScoreChainsKillsBanksTricksAndMovesTheBankIntoTheScoreWithItsLabel()
    {
        Begin();
        var score = ScoreManager.current;
        score.FormTrick("RailLock", 10, 0f);
        score.FormChain();
        Wait(0.1f);
        Assert.Equal((0, 0, 0), (score.scoreBank, score.currentScore, score.currentChain));

        // Kills chain; a faster chain rate than the scene's 0.1 s lets the meter empty within the test.
        score.chainRate = 0.01f;
        var second = Object.Instantiate(SessionTarget.gameObject, new Vector3(10, 2, 12), Quaternion.identity).GetComponent<Target>();
        Punch();
        SessionTarget.RecieveDamage(100, true);
        Wait(0.05f);
        Assert.Equal("1 Hit! (+5)", score.comboNameText.text);
        second.RecieveDamage(100, true);
        Wait(0.05f);
        Assert.Equal("2 Chain!! (+20)", score.comboNameText.text);
        Assert.Equal(2, score.currentChain);

        // Tricks bank their points; a trick of another rate does not lose its points to the running one.
        score.FormTrick("Slingshot", 15, 0f);
        score.FormTrick("Cyclone", 1, 0.05f);
        score.FormTrick("Soulgrind", 1, 0.08f);
        Assert.Equal(42, score.scoreBank);
        Wait(1f);
        Assert.Equal(0, score.currentScore);
        Assert.True(score.comboDisplayAnim.GetBool("isOn"));

        // After displayLength the bank moves into the score with its label; the chain has run out meanwhile.
        Wait(2f);
        Assert.Equal((0, 42), (score.scoreBank, score.currentScore));
        Assert.Equal("Ok!", score.comboNameText.text);
        Assert.Equal("42", score.scoreText.text);
        Assert.Equal(42, GameManager.instance.currentStageScore);
        Assert.Equal((0, 0f), (score.currentChain, score.chainMeter.fillAmount));
        Assert.False(score.comboDisplayAnim.GetBool("isOn"));

        // A bank of exactly 100 is "Good!".
        for (int i = 0; i < 10; i++) score.FormTrick("RailLock", 10, 0f);
        Wait(3.5f);
        Assert.Equal(142, score.currentScore);
        Assert.Equal("Good!", score.comboNameText.text);
        NoErrors();
    }

    // A trick of a new rate stops the running build, so that build's end does not let the new rate's trick bank twice.
    [Fact]
    public void ATrickAtTheRateOfTheRunningBuildIsDroppedAfterTheOlderBuildsTimeRunsOut()
    {
        Begin();
        Punch();
        Assert.True(GameManager.instance.gameSessionStarted);
        var score = ScoreManager.current;
        int Total() => score.scoreBank + score.currentScore;
        int before = Total();
        score.FormTrick("Cyclone", 10, 0.2f);
        Wait(0.1f);
        score.FormTrick("Soulgrind", 10, 0.5f);
        Wait(0.2f);
        score.FormTrick("Soulgrind", 10, 0.5f);
        Assert.Equal(before + 20, Total());
        NoErrors();
    }
}
