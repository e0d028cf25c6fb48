/*
 * Plays hover and click clips as one-shots through the AudioSource on the object named
 * "AudioManager", so repeated clicks overlap instead of cutting each other off.
 */
using UnityEngine;

public class ButtonFX : MonoBehaviour
{
    [Header("Audio")]
    public AudioClip hoverFX;
    public AudioClip clickFX;

    private AudioSource aSrc;

    private void Awake()
    {
        aSrc = GameObject.Find("AudioManager").GetComponent<AudioSource>();
    }
    public void HoverSound()
    {
        aSrc.PlayOneShot(hoverFX);
    }

    public void ClickSound()
    {
        aSrc.PlayOneShot(clickFX);
    }
}
