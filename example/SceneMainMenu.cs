// Scene_MainMenu: the menu canvases and their buttons, settings sliders, fade and loading logo.
using UnityEngine;
using UnityEngine.Audio;

public static partial class Scenes
{
    /// <summary>
    /// MixLevels and PlayerSettings below are both handed this one instance, so they work on the
    /// same mixer.
    /// </summary>
    public static readonly AudioMixer Mixer = new AudioMixer { name = "MasterMixer" };

    static void MainMenu()
    {
        Common.Managers();
        // Every canvas, the loading logo and the fade sit under this root, and the hover-sound
        // loop below searches it for buttons.
        var root = Build.Obj("Canvas").transform;
        var menu = Build.Add<MainMenuManager>(Build.Obj("MainMenuManager"));
        // Both clips last 0.2 s. fx's ClickSound and HoverSound are what the buttons and their
        // event triggers call.
        var fx = Build.Add<ButtonFX>(Build.Obj("ButtonFX"), b => { b.hoverFX = Build.Clip("menu_hover", 0.2f); b.clickFX = Build.Clip("menu_click", 0.2f); });
        menu.MainMenuCanvas = Build.Obj("MainMenuCanvas", root);
        menu.SettingsCanvas = Build.Obj("SettingsCanvas", root);
        menu.SupportCanvas = Build.Obj("SupportCanvas", root);
        menu.StageSelectCanvas = Build.Obj("StageSelectCanvas", root);
        menu.loadingLogo = Build.Image("LoadingLogo", root).gameObject;
        menu.fadeAnim = Build.Anim("Fade", root);

        var main = menu.MainMenuCanvas.transform;
        // Every button calls fx.ClickSound first, then its action. Start, Exit and the link
        // buttons call the manager, while Settings, Support and the Back buttons swap canvases by
        // hiding one and showing the other.
        Build.Button("Start", main, fx.ClickSound, menu.InitStageSelect);
        Build.Button("Settings", main, fx.ClickSound, () => { menu.MainMenuCanvas.SetActive(false); menu.SettingsCanvas.SetActive(true); });
        Build.Button("Support", main, fx.ClickSound, () => { menu.MainMenuCanvas.SetActive(false); menu.SupportCanvas.SetActive(true); });
        Build.Button("Exit", main, fx.ClickSound, menu.ExitApp);

        var support = menu.SupportCanvas.transform;
        Build.Button("Patreon", support, fx.ClickSound, menu.OpenPatreon);
        Build.Button("Twitter", support, fx.ClickSound, menu.OpenTwitter);
        Build.Button("Discord", support, fx.ClickSound, menu.OpenDiscord);
        Build.Button("SupportBack", support, fx.ClickSound, () => { menu.SupportCanvas.SetActive(false); menu.MainMenuCanvas.SetActive(true); });

        var settings = menu.SettingsCanvas.transform;
        var mix = Build.Add<MixLevels>(Build.Obj("MixLevels"), m => m.masterMixer = Mixer);
        // Both sliders start at 1 and pass each change on to MixLevels, which holds the shared
        // mixer.
        var sfx = Build.Slider("SfxSlider", settings, 1f, mix.SetSfxLvl);
        var music = Build.Slider("MusicSlider", settings, 1f, mix.SetMusicLvl);
        Build.Button("FullScreen", settings, fx.ClickSound, menu.SelectFullScreen);
        Build.Button("Windowed", settings, fx.ClickSound, menu.SelectWindowed);
        // This is the last button made. The hover loop below runs once, so a button added after it
        // gets no hover sound.
        Build.Button("SettingsBack", settings, fx.ClickSound, () => { menu.SettingsCanvas.SetActive(false); menu.MainMenuCanvas.SetActive(true); });
        // Each button's EventTrigger plays the hover sound on pointer enter, as its click plays the click sound.
        foreach (var b in root.GetComponentsInChildren<UnityEngine.UI.Button>())
            Build.Add<UnityEngine.EventSystems.EventTrigger>(b.gameObject, t => t.pointerEnter.AddListener(fx.HoverSound));
        // PlayerSettings keeps these fields private, so the shared mixer and both sliders are
        // written into it through Set.
        Build.Add<PlayerSettings>(Build.Obj("PlayerSettings"), p =>
        {
            Set(p, "masterMixer", Mixer);
            Set(p, "MasterVolumeSlider", sfx);
            Set(p, "MusicVolumeSlider", music);
        });
    }

    /// <summary>Sets a private [SerializeField] field, as the editor's inspector would.</summary>
    public static void Set(object target, string field, object value) =>
        target.GetType().GetField(field, System.Reflection.BindingFlags.Instance | System.Reflection.BindingFlags.NonPublic | System.Reflection.BindingFlags.Public).SetValue(target, value);
}
