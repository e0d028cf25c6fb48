using System.Linq;
using UnityEngine;
using Xunit;

public class DialogAudioTests : GameTest
{
    [Fact]
    public void NamedAndPooledSoundsPlayAndStopAndTheAudioManagerSurvivesLoads()
    {
        Load("Scene_MainMenu");
        var am = AudioManager.instance;
        var confirm = am.sounds.First(s => s.name == "menuConfirm");
        Assert.Equal((confirm.clip, confirm.volume, confirm.pitch, confirm.loop), (confirm.source.clip, confirm.source.volume, confirm.source.pitch, confirm.source.loop));
        am.Play("menuConfirm");
        Assert.True(Reported("sound", "menuConfirm"));
        Assert.True(confirm.source.isPlaying);
        am.Stop("menuConfirm");
        Assert.False(confirm.source.isPlaying);

        var loop = am.sounds.First(s => s.name == "hovergrind_loop");
        am.Play("hovergrind_loop");
        am.Play("menuSelect");
        Wait(loop.clip.length + 0.5f);
        Assert.True(loop.source.isPlaying);
        am.Play("menuSelect");
        am.StopAllLoops();
        Assert.False(loop.source.isPlaying);
        Assert.True(am.sounds.First(s => s.name == "menuSelect").source.isPlaying);

        ObjectPool.PlaySound(Build.Clip("blip", 0.5f), 0.4f);
        Assert.True(Reported("sound", "blip"));
        var player = ObjectPool.current.objectLists[0].Single(o => o.activeSelf);
        Wait(0.3f);
        Assert.True(player.activeSelf);
        Wait(0.3f);
        Assert.False(player.activeSelf);
        Assert.Equal(ObjectPool.current.transform, player.transform.parent);

        Load("Scene_MainMenu");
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
        Assert.Equal(2, EngineHost.Log.Count(l => l == "warning: Sound: noSuchSound not found!"));
        Assert.DoesNotContain(EngineHost.Log, l => l.StartsWith("error"));
    }
}
