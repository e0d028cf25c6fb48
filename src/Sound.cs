/*
 * Inspector-editable settings for one named clip, with ranged volume, pitch and priority; the
 * hidden source is left for code to assign.
 */
using UnityEngine;

[System.Serializable]
public class Sound
{
    public string name;
    public AudioClip clip;

    [Range(0f, 1f)]
    public float volume;
    [Range(0.1f, 3f)]
    public float pitch;
    [Range(0, 256)]
    public int priority;
    public bool loop;

    [HideInInspector]
    public AudioSource source;
}
