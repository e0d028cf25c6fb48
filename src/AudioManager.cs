/*
 * Keeps one AudioManager alive across scene loads and plays named sounds through it. Awake gives
 * each Sound entry its own AudioSource, copies the entry's settings onto it and routes it to
 * aMixerGroup. Play and Stop then find that source by name.
 */
using UnityEngine;
using UnityEngine.UI;
using System;
using UnityEngine.Audio;

public class AudioManager : MonoBehaviour
{
    public static AudioManager instance;

    public AudioMixerGroup aMixerGroup;
    

    public Sound[] sounds;
    
    void Awake()
    {
        // Any later instance destroys its own GameObject and returns before DontDestroyOnLoad, so
        // its Sound entries never get sources.
        if(instance == null)
        {
            instance = this;
        }
        else
        {
            Destroy(gameObject);
            return;
        }
        DontDestroyOnLoad(gameObject);
        


        foreach(Sound s in sounds)
        {
            s.source = gameObject.AddComponent<AudioSource>();
            s.source.clip = s.clip;
            s.source.volume = s.volume;
            s.source.pitch = s.pitch;
            s.source.loop = s.loop;
            s.source.priority = s.priority;
            s.source.outputAudioMixerGroup = aMixerGroup;
            
        }
    }

    public void Play(string name)
    {
        // Array.Find returns the first entry with a matching name, so a duplicate name after it is
        // never played.
        Sound s = Array.Find(sounds, sound => sound.name == name);

        if (s == null)
        {
            Debug.LogWarning("Sound: " + name + " not found!");
            return;
        }
        s.source.Play();
    }

    public void Stop(string name)
    {
        Sound s = Array.Find(sounds, sound => sound.name == name);
        if (s == null)
        {
            Debug.LogWarning("Sound: " + name + " not found!");
            return;
        }
        s.source.Stop();
    }

    /// <summary>
    /// Only entries whose loop flag was set in the inspector are stopped; one-shot sounds keep
    /// playing.
    /// </summary>
    public void StopAllLoops()
    {
        foreach (Sound s in sounds)
        {
            if (s.loop)
            {
                s.source.Stop();
            }
        }
    }
}
