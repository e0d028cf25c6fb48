/*
 * Clicks through the main menu and checks the fade into stage select, a single quit, the support
 * links and the saved screen and volume settings. Results are read from the engine log,
 * PlayerPrefs, Screen and the audio mixer.
 */
using System.Linq;
using UnityEngine;
using UnityEngine.UI;
using Xunit;

public class MenuTests : GameTest
{
    [Fact]
    public void MainMenuStartLoadsStageSelectAfterTheFade()
    {
        Load("Scene_MainMenu");
        Assert.True(Find("MainMenuCanvas").activeSelf);
        Assert.False(Find("SettingsCanvas").activeSelf);
        Assert.False(Find("LoadingLogo").activeSelf);
        Assert.Equal(CursorLockMode.None, Cursor.lockState);
        // Start stops time at once and triggers the close fade; stage select is reported between
        // 0.8 s and 1 s, and the loading logo is still hidden at 0.8 s.
        Do("click Start");
        Assert.Equal(0f, Time.timeScale);
        Assert.Contains("CloseFade", Object.FindObjectOfType<MainMenuManager>().fadeAnim.Triggers);
        Wait(0.8f);
        Assert.False(Find("LoadingLogo").activeSelf);
        Wait(0.2f);
        Assert.True(Reported("scene", "Scene_StageSelect"));
    }

    [Fact]
    public void ExitSaysGoodbyeAndQuitsOnlyOnce()
    {
        Load("Scene_MainMenu");
        // Exit is clicked twice, 0.1 s apart: both clicks sound, but the goodbye sound and the
        // quit happen only once.
        Do("click Exit", "wait 0.1", "click Exit", "wait 1.5");
        Assert.Equal(1, EngineHost.Log.Count(l => l == "sound: menu_byebye"));
        Assert.Equal(1, EngineHost.Log.Count(l => l.StartsWith("quit")));
        Assert.Equal(2, EngineHost.Log.Count(l => l == "sound: menu_click"));
    }

    [Fact]
    public void SupportLinksReportTheirUrlsAndButtonsSound()
    {
        Load("Scene_MainMenu");
        // The four click sounds come from Support and the three link buttons, and the links are
        // reported in click order.
        Do("hover Support", "click Support", "click Patreon", "click Twitter", "click Discord");
        Assert.True(Reported("sound", "menu_hover"));
        Assert.Equal(4, EngineHost.Log.Count(l => l == "sound: menu_click"));
        Assert.Equal(new[] { "https://www.patreon.com/examplestudio", "https://twitter.com/examplestudio", "https://discord.gg/exampleinvite" },
            EngineHost.Log.Where(l => l.StartsWith("url: ")).Select(l => l.Substring(5)));
    }

    [Fact]
    public void SettingsSaveScreenModeAndVolumesAndRestoreThemOnTheNextLoad()
    {
        Load("Scene_MainMenu");
        // Before any change, the menu holds ScreenMode 0 and a 950 by 480 window.
        Assert.Equal(0, PlayerPrefs.GetInt("ScreenMode", -1));
        Assert.Equal((950, 480, false), (Screen.width, Screen.height, Screen.fullScreen));
        Do("click Settings", "click FullScreen", "click SfxSlider 0.1", "click MusicSlider 0.5", "wait 0.1");
        Assert.Equal(1, PlayerPrefs.GetInt("ScreenMode"));
        Assert.True(Screen.fullScreen);
        Scenes.Mixer.GetFloat("MasterVol", out float sfx);
        Scenes.Mixer.GetFloat("MusicVol", out float music);
        // Slider values become decibels as 20 times log10 of the value: 0.1 gives -20 for the
        // master group and 0.5 about -6.02 for music.
        Assert.Equal(-20f, sfx, 3);
        Assert.Equal(20f * Mathf.Log10(0.5f), music, 3);
        // Both the decibel value and the raw slider value are stored.
        Assert.Equal(-20f, PlayerPrefs.GetFloat("MasterVolume"), 3);
        Assert.Equal(0.1f, PlayerPrefs.GetFloat("Slider_MasterVolume"), 3);

        // A fresh load applies the stored full-screen mode at 1920 by 1080 and restores both
        // slider positions.
        Load("Scene_MainMenu");
        Assert.Equal((1920, 1080, true), (Screen.width, Screen.height, Screen.fullScreen));
        Assert.Equal(0.1f, Find("SfxSlider").GetComponent<Slider>().value, 3);
        Assert.Equal(0.5f, Find("MusicSlider").GetComponent<Slider>().value, 3);
    }
}
