/*
 * Plays a character's movement sounds. Each footstep also plays the player's dust cloud and starts
 * a hoverboard rustle, at most once per random pause. Thuds use the CharacterInfo clip or a named
 * AudioManager sound.
 */
using System.Collections;
using UnityEngine;

public class CharacterSound : MonoBehaviour
{
    public CharacterInfo character;
    public ParticleSystem dustcloud;
    public AudioClip climbStep;

    bool rustleSet = true;

    private void Start()
    {
        // Replaces any dust cloud set in the Inspector with the current player's, so
        // Player.current must exist by Start.
        dustcloud = Player.current.playerFX.dustcloud;
    }
    public void PlayFootstep()
    {
        if (rustleSet) StartCoroutine("RustleMe");

        ObjectPool.PlaySound(character.footstep, 0.25f);
        dustcloud.Play();
    }

    public void PlayClimbStep()
    {
        ObjectPool.PlaySound(climbStep, 0.85f);
    }

    IEnumerator RustleMe()
    {
        // Stays false for a random 0.2 to 1.2 seconds, so footsteps during that pause skip the
        // rustle.
        rustleSet = false;
        AudioManager.instance.Play("hoverboardRustle");
        yield return new WaitForSeconds(Random.Range(0.2f, 1.2f));
        rustleSet = true;
    }

    public void PlayThud()
    {
        ObjectPool.PlaySound(character.thud, 1f);
    }

    public void PlayHoverThud()
    {
        AudioManager.instance.Play("hover_thud");
    }

}
