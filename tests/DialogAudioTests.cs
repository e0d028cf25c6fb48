// The dialog, and audio with the object pool.
using System.Linq;
using UnityEngine;
using Xunit;

/// <summary>
/// These tests check the dialog's text, actors and cameras, and the audio manager and object pool,
/// through input commands and the engine log.
/// </summary>
public class DialogAudioTests : GameTest
{
    static DialogManager Dm => DialogManager.current;
    static string Shown => Dm.dialogtext.text;
    /// <summary>
    /// Counts exact log entries, for cases where a sound must play a set number of times.
    /// </summary>
    static int Count(string entry) => EngineHost.Log.Count(l => l == entry);

    /// <summary>Loads stage 1 and closes the summon shop that opens at its start; the summon dialog begins.</summary>
    static void Begin()
    {
        Load("Scene_GlacierPark");
        // Interact confirms the shop, which starts the summon dialog.
        Do("wait 0.2", "press Interact");
    }

    // ---------- dialog ----------

    [Fact]
    public void SummonDialogTypesItsLinesWithVoiceAndItsLastLineHandsEverythingBack()
    {
        Begin();
        var player = Player.current;
        Wait(0.3f);
        // While the dialog runs, the game interface, the pause menu and player movement are all
        // turned off.
        Assert.False(Find("GameInterface").activeSelf);
        Assert.False(Stage.Pause.enabled);
        Assert.False(player.playerMov.enabled);
        Assert.Contains("open", Dm.dialogBox.GetComponent<Animator>().Triggers);
        Assert.True(Reported("sound", "dialogbox_enter"));
        const string first = "Your weapons are on the glyph. Grab them!";
        // After 0.3 seconds only 5 to 15 characters have typed, and the shown text is the start of
        // the first line.
        Assert.InRange(Shown.Length, 5, 15);
        Assert.StartsWith(Shown, first);
        Assert.Contains(EngineHost.Log, l => l.StartsWith("sound: vox_rilin"));
        Assert.True(CameraFollowTELRILIN.current.isDialog);
        // Name and face sprite are compared together as a tuple.
        Assert.Equal(("Rilin", "face_rilin"), (Dm.ActorName.text, Dm.Facepic.sprite.name));
        // The continue prompt stays hidden until the line has finished typing.
        Assert.False(Dm.dialogPrompt.activeSelf);

        // By 1.6 seconds the whole line shows, the prompt is up, and the end-of-sentence sound has
        // played once.
        Wait(1.3f);
        Assert.Equal(first, Shown);
        Assert.True(Dm.dialogPrompt.activeSelf);
        Assert.Equal(1, Count("sound: dialogbox_endSentence"));
        // Interact on a finished line advances to the next speaker, Tel, with Tel's voice.
        Do("press Interact", "wait 0.2");
        Assert.Equal(("Tel", "face_tel"), (Dm.ActorName.text, Dm.Facepic.sprite.name));
        Assert.StartsWith(Shown, "Got it.");
        Assert.Contains(EngineHost.Log, l => l.StartsWith("sound: vox_tel"));

        Do("wait 1", "press Interact", "wait 1.2");
        Assert.Equal("Break it and the session starts.", Shown);
        // With the last line typed the intro music hasn't started yet. It starts only when that
        // line is dismissed.
        Assert.False(Reported("sound", "music_intro"));
        Do("press Interact", "wait 0.1");
        Assert.True(Find("GameInterface").activeSelf);
        Assert.True(Stage.Pause.enabled);
        Assert.True(player.playerMov.enabled);
        Assert.Contains("close", Dm.dialogBox.GetComponent<Animator>().Triggers);
        // The box's enter sound has been logged twice by the end of the talk.
        Assert.Equal(2, Count("sound: dialogbox_enter"));
        // Both camera dialog flags are cleared when control returns to the player.
        Assert.False(CameraFollowTELRILIN.current.loopAroundPlayer);
        Assert.False(CameraFollowTELRILIN.current.isDialog);
        Assert.True(Reported("sound", "music_intro"));
        Assert.DoesNotContain(EngineHost.Log, l => l.StartsWith("error"));
    }

    [Fact]
    public void TriggerFieldBeginsTheGuideTalkAndCancelEndsItWithCameraAndPostEventBackButNoPause()
    {
        Begin();
        // Cancel skips the summon dialog.
        Do("wait 0.1", "press Cancel", "wait 0.1");
        var player = Player.current;
        var cam = CameraFollowTELRILIN.current;
        // Stepping onto the trigger starts the guide's talk and sets the trigger's isDisabled
        // animator flag.
        player.transform.position = Find("DialogTrigger").transform.position;
        Wait(0.2f);
        Assert.Equal("Guide", Dm.ActorName.text);
        Assert.True(Find("DialogTrigger").GetComponent<Animator>().GetBool("isDisabled"));
        // The first line's event turns the camera to the guide.
        Assert.Same(Find("Guide").transform, cam.CameraFollowObj.transform.parent);

        // Cancel ends the guide's talk. The inspect sound plays and the text clears.
        Do("press Cancel", "wait 0.1");
        Assert.True(Reported("sound", "inspect"));
        Assert.Equal("", Shown);
        Assert.True(Find("ObjectiveText").activeSelf);
        // The camera follows the player again at rotY 180, and movement is back.
        Assert.Same(player.transform, cam.CameraFollowObj.transform.parent);
        Assert.Equal(180f, cam.rotY);
        Assert.True(player.playerMov.enabled);
        // The Cancel that ends the talk does not also open the pause menu that the talk re-enables.
        Assert.Equal(1f, Time.timeScale);
        Assert.False(Reported("sound", "playerspawn"));
    }

    [Fact]
    public void ThreeInteractPressesFinishALineAndOnlyAFinishedLineAdvances()
    {
        Begin();
        Do("wait 0.1", "press Cancel", "wait 0.1");
        // Starts the guide's dialog directly, without the trigger.
        Find("GuideDialog").GetComponent<DialogEvent>().BeginDialog();
        // Two presses leave the first line unfinished.
        Do("press Interact", "press Interact");
        Assert.NotEqual("Hey! Over here!", Shown);
        // The third press completes the line without advancing.
        Do("press Interact");
        Assert.Equal("Hey! Over here!", Shown);
        Assert.Equal("Guide", Dm.ActorName.text);
        // A fourth press, now on a finished line, moves on to the next line.
        Do("press Interact", "wait 0.1");
        Assert.StartsWith(Shown, "The park has frozen over.");
    }

    // A line with no voice still types, silently and without errors.
    [Fact]
    public void ALineWithoutAVoiceTypesSilently()
    {
        Load("Scene_GlacierPark");
        // Removes the first line's voice before the dialog starts.
        Find("SummonDialog").GetComponent<DialogEvent>().dialog[0].voiceInf = null;
        Do("wait 0.2", "press Interact", "wait 1.6");
        Assert.Equal("Your weapons are on the glyph. Grab them!", Shown);
        Assert.DoesNotContain(EngineHost.Log, l => l.StartsWith("sound: vox_"));
        NoErrors();
    }

    // ---------- audio and the object pool ----------

    [Fact]
    public void NamedAndPooledSoundsPlayAndStopAndTheAudioManagerSurvivesLoads()
    {
        Load("Scene_MainMenu");
        var am = AudioManager.instance;
        var confirm = am.sounds.First(s => s.name == "menuConfirm");
        // Each sound's source carries the clip, volume, pitch and loop of its entry.
        Assert.Equal((confirm.clip, confirm.volume, confirm.pitch, confirm.loop), (confirm.source.clip, confirm.source.volume, confirm.source.pitch, confirm.source.loop));
        am.Play("menuConfirm");
        Assert.True(Reported("sound", "menuConfirm"));
        Assert.True(confirm.source.isPlaying);
        am.Stop("menuConfirm");
        Assert.False(confirm.source.isPlaying);

        var loop = am.sounds.First(s => s.name == "hovergrind_loop");
        am.Play("hovergrind_loop");
        // Waiting past the clip's length shows that the looping sound keeps playing.
        Wait(loop.clip.length + 0.5f);
        Assert.True(loop.source.isPlaying);
        am.Play("menuSelect");
        // StopAllLoops stops the looping sound but leaves the one-shot menuSelect playing.
        am.StopAllLoops();
        Assert.False(loop.source.isPlaying);
        Assert.True(am.sounds.First(s => s.name == "menuSelect").source.isPlaying);

        // A pooled sound takes an object from pool list 0.
        ObjectPool.PlaySound(Build.Clip("blip", 0.5f), 0.4f);
        Assert.True(Reported("sound", "blip"));
        var player = ObjectPool.current.objectLists[0].Single(o => o.activeSelf);
        Wait(0.3f);
        // With a 0.5 second clip, the sound object is active at 0.3 seconds.
        Assert.True(player.activeSelf);
        Wait(0.3f);
        // By 0.6 seconds it has gone back, inactive and reparented under the pool.
        Assert.False(player.activeSelf);
        Assert.Same(ObjectPool.current.transform, player.transform.parent);

        Load("Scene_MainMenu");
        // Loading the scene again keeps the same AudioManager and leaves no duplicate.
        Assert.Same(am, AudioManager.instance);
        Assert.Single(Object.FindObjectsOfType<AudioManager>());
    }

    [Fact]
    public void UnknownSoundNameOnlyWarns()
    {
        Load("Scene_MainMenu");
        AudioManager.instance.Play("noSuchSound");
        AudioManager.instance.Stop("noSuchSound");
        Wait(0.1f);
        // Play and Stop each log one warning and no error.
        Assert.Equal(2, Count("warning: Sound: noSuchSound not found!"));
        Assert.DoesNotContain(EngineHost.Log, l => l.StartsWith("error"));
    }

    [Fact]
    public void PoolSpawnsByIdNameOrPrefabReusesFreeCopiesGrowsWhenBusyAndTakesAllBackOnLoad()
    {
        Load("Scene_MainMenu");
        // The main menu holds no pool until Validate makes one.
        Assert.True(ObjectPool.current == null);
        ObjectPool.Validate();
        Wait(0.1f);
        var pool = ObjectPool.current;
        // Pool entry 0 is the audio player used by PlaySound.
        Assert.Equal("AudioPlayerObject", pool.objects[0].name);
        var clouds = pool.objectLists[pool.objects.IndexOf(Common.Clouds)];
        // The clouds list starts with four copies.
        Assert.Equal(4, clouds.Count);

        // Name, numeric id and prefab all draw from the same list. The id is the list index minus
        // one, since IndexOf(Clouds) - 1 yields a clouds copy.
        var spawned = new[]
        {
            ObjectPool.Spawn("particle_destructibleClouds", Vector3.one, Quaternion.identity),
            ObjectPool.Spawn(pool.objects.IndexOf(Common.Clouds) - 1, Vector3.one, Quaternion.identity),
            ObjectPool.Spawn(Common.Clouds, Vector3.one, Quaternion.identity),
            ObjectPool.Spawn(Common.Clouds, Vector3.one, Quaternion.identity),
        };
        // The four spawns hand out the four existing copies in list order.
        Assert.Equal(clouds, spawned);
        Assert.All(spawned, o => Assert.True(o.activeSelf));
        var extra = ObjectPool.Spawn(Common.Clouds, Vector3.one, Quaternion.identity);
        // A fifth spawn with every copy busy grows the list to 5 and appends the new copy.
        Assert.Equal(5, clouds.Count);
        Assert.Same(extra, clouds[4]);

        ObjectPool.Remove(spawned[1]);
        Assert.False(spawned[1].activeSelf);
        // Remove deactivates a copy, and the next spawn reuses that same copy.
        Assert.Same(spawned[1], ObjectPool.Spawn(Common.Clouds, Vector3.one, Quaternion.identity));

        Load("Scene_MainMenu");
        Assert.Same(pool, ObjectPool.current);
        // A reload keeps the pool but deactivates all its copies.
        Assert.All(clouds, o => Assert.False(o.activeSelf));
        // An id of -1 yields null.
        Assert.Null(ObjectPool.Spawn(-1, Vector3.one, Quaternion.identity));
    }

    // A pool made on demand is built once and keeps tracking what it spawned; a second pool leaves the
    // live one's copies alone; a plain PlaySound on a reused source plays at full volume.
    [Fact]
    public void PoolMadeOnDemandIsBuiltOnceASecondPoolLeavesItsCopiesAloneAndPlainSoundsPlayAtFullVolume()
    {
        Load("Scene_MainMenu");
        // Spawning with no pool present makes one.
        var cloud = ObjectPool.Spawn(Common.Clouds, Vector3.one, Quaternion.identity);
        Wait(Commands.Frame);
        var pool = ObjectPool.current;
        Assert.Contains(cloud, pool.objectLists[pool.objects.IndexOf(Common.Clouds)]);
        // Each list is built once, to listSize.
        Assert.All(pool.objectLists, l => Assert.Equal(pool.listSize, l.Count));
        // Every copy is parented under the pool.
        Assert.Equal(pool.objectLists.Sum(l => l.Count), pool.transform.Cast<Transform>().Count());

        var second = Object.Instantiate(Resources.Load<GameObject>("ObjectPooling/ObjectPool"), Vector3.zero, Quaternion.identity);
        Wait(0.1f);
        // A second pool instance destroys itself and leaves the live pool's active copies alone.
        Assert.True(second == null);
        Assert.Same(pool, ObjectPool.current);
        Assert.True(cloud.activeSelf);

        var blip = Build.Clip("blip", 0.5f);
        ObjectPool.PlaySound(blip, 0.3f);
        // The blip's source is found as the single active audio object.
        var source = pool.objectLists[0].Single(o => o.activeSelf).GetComponent<AudioSource>();
        Wait(0.6f);
        Assert.False(source.gameObject.activeSelf);
        ObjectPool.PlaySound(blip);
        Assert.True(source.gameObject.activeSelf);
        // A PlaySound call without a volume plays at 1, even on a source last used at 0.3.
        Assert.Equal(1f, source.volume);
    }

    // The intro music that follows the summon talk loops until the session starts.
    [Fact]
    public void IntroMusicKeepsLoopingUntilTheSessionStarts()
    {
        Begin();
        Do("wait 0.1", "press Cancel", "wait 0.1");
        var music = Stage.Music;
        // Waiting past the intro track's length plus 2 seconds finds the intro still the playing
        // clip.
        Wait(music.IntroTrack.length + 2f);
        Assert.True(music.aSrc.isPlaying);
        Assert.Same(music.IntroTrack, music.aSrc.clip);
    }

    [Fact]
    public void StagePlaylistPlaysItsTracksInTurnAndDeathFadesItIntoTheDeathTrack()
    {
        Begin();
        Do("wait 0.1", "press Cancel", "wait 0.1");
        Assert.True(Reported("sound", "music_intro"));
        // GameStartEffect starts the session and its playlist.
        CharacterUI.current.GameStartEffect();
        Wait(9.5f);
        // Substring(7) drops the "sound: " prefix. After 9.5 seconds the three session tracks have
        // played in turn and the first has begun again.
        Assert.Equal(new[] { "music_session01", "music_session02", "music_session03", "music_session01" },
            EngineHost.Log.Where(l => l.StartsWith("sound: music_session")).Select(l => l.Substring(7)));

        var music = Stage.Music;
        // Before death the main source plays at full volume and the death source is silent.
        Assert.Equal((1f, 0f), (music.aSrc.volume, music.deathASRC.volume));
        Player.current.Health = 0;
        Wait(1f);
        // One second after death the main source has faded to about 0.6, and the death track has
        // started rising from zero.
        Assert.InRange(music.aSrc.volume, 0.55f, 0.65f);
        Assert.InRange(music.deathASRC.volume, 0.01f, 0.02f);
    }
}
