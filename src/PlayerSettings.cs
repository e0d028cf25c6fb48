/*
 * Restores saved display and audio settings on startup and keeps the slider positions saved. Start
 * applies the screen mode and both mixer levels. Update writes both slider values to PlayerPrefs
 * every frame, so the next Start can put the sliders back.
 */
using UnityEngine;
using UnityEngine.Audio;
using UnityEngine.UI;

public class PlayerSettings : MonoBehaviour
{
    [Header("Audio Components")]
    [SerializeField] private AudioMixer masterMixer;
    [SerializeField] private Slider MasterVolumeSlider;
    [SerializeField] private Slider MusicVolumeSlider;

    [Header("Control/Game Components")]
    bool UsingJoyPad;

    public void Start()
    {
        // With no saved mode, windowed (0) is stored and used; mode 1 gives 1920 by 1080 full
        // screen, and any other value gives windowed.
        if (!PlayerPrefs.HasKey("ScreenMode"))
        {
            PlayerPrefs.SetInt("ScreenMode", 0);
            Screen.SetResolution(950, 480, false);
        }
        else if (PlayerPrefs.GetInt("ScreenMode") == 1)
        {
            Screen.SetResolution(1920, 1080, true);
        }
        else
        {
            Screen.SetResolution(950, 480, false);
        }
        
        // The mixer gets the saved decibel value and the slider gets its position from a separate
        // key; both are read only when the decibel key exists.
        if (PlayerPrefs.HasKey("MasterVolume"))
        {
            MasterVolumeSlider.value = PlayerPrefs.GetFloat("Slider_MasterVolume");
            masterMixer.SetFloat("MasterVol", PlayerPrefs.GetFloat("MasterVolume"));
        }
        if (PlayerPrefs.HasKey("MusicVolume"))
        {
            MusicVolumeSlider.value = PlayerPrefs.GetFloat("Slider_MusicVolume");
            masterMixer.SetFloat("MusicVol", PlayerPrefs.GetFloat("MusicVolume"));
        }
    }

    private void Update()
    {
        PlayerPrefs.SetFloat("Slider_MasterVolume", MasterVolumeSlider.value);
        PlayerPrefs.SetFloat("Slider_MusicVolume", MusicVolumeSlider.value);
    }
}
