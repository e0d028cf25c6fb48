/*
 * Converts linear slider values to decibels for two exposed AudioMixer parameters and saves them.
 * The formula 20·log10 maps 1 to 0 dB and 0.1 to -20 dB, and a value of 0 gives negative infinity.
 */
using UnityEngine;
using UnityEngine.Audio;
using UnityEngine.UI;

public class MixLevels : MonoBehaviour
{
    public AudioMixer masterMixer;
    float MasterVol;
    float MusicVol;

    public void SetSfxLvl(float sfxLvl)
    {
        MasterVol = Mathf.Log10(sfxLvl) * 20;
        PlayerPrefs.SetFloat("MasterVolume", MasterVol);
        masterMixer.SetFloat("MasterVol", MasterVol);
    }

    public void SetMusicLvl(float musicLvl)
    {
        MusicVol = Mathf.Log10(musicLvl) * 20;
        PlayerPrefs.SetFloat("MusicVolume", MusicVol);
        masterMixer.SetFloat("MusicVol", MusicVol);    
    }
}
