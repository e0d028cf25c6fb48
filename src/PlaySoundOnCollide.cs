using UnityEngine;

/// <summary>
/// Plays its clip where something touches it, at Volume. HoverGrinder sets Volume to 1 while the
/// player rides its rail and to 0 otherwise; at 0 nothing plays.
/// </summary>
public class PlaySoundOnCollide : MonoBehaviour
{
    [Header("Audio")]
    public AudioClip clip;
    [Range(0f, 1f)]
    public float Volume = 1f;

    void OnTriggerEnter(Collider other)
    {
        PlaySound();
    }

    void OnCollisionEnter(Collision collision)
    {
        PlaySound();
    }

    void PlaySound()
    {
        if (clip == null || Volume <= 0) { return; }
        ObjectPool.PlaySound(clip, transform.position, Volume);
    }
}
