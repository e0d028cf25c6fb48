/*
 * Ties a grind rail to the player: its sound emitters play at full volume while the hoverboard is
 * on and Player.OnRail is set, and are muted otherwise. While the PlayerFollower follows this
 * rail's child PathCreator, RailEffect narrows the line renderer to 0.1 for 0.01 s and widens it
 * back to 1, again and again, giving a flicker. isEffect stops a new pulse from starting until the
 * last one ends.
 */
using UnityEngine;
using PathCreation;
using System.Collections;

public class HoverGrinder : MonoBehaviour
{
    public EndOfPathInstruction endOfPathInstruction;
    public PlaySoundOnCollide[] soundEmitter;
    Player playerInf;
    PlayerFollower playerFol;
    public Vector3 PlayerRotAdjust;
    PathCreator setPath;
    bool isEffect;
    public LineRenderer lineRend;

    void Start()
    {
        playerInf = Player.current;
        playerFol = playerInf.GetComponent<PlayerFollower>();
        setPath = gameObject.GetComponentInChildren<PathCreator>();
    }
    void Update()
    {
        if (playerInf.EnableHBoard is true && soundEmitter.Length != 0 && playerInf.OnRail)
        {
            // Each emitter in the array is set.
            foreach (PlaySoundOnCollide emitter in soundEmitter) { emitter.Volume = 1; }
        }
        else
        {
            if (soundEmitter.Length !=0) { foreach(PlaySoundOnCollide emitter in soundEmitter) { emitter.Volume = 0; } }
        }
        if (playerFol.SetPath == setPath && isEffect is false)
        {
            StartCoroutine("RailEffect");
            isEffect = true;
        }
        else
        {
            // Off this rail the width is held at 1 whenever no pulse is running.
            if (isEffect is false)
            {
                lineRend.startWidth = 1;
                lineRend.endWidth = 1;
                StopAllCoroutines();
            }
        }

    }
    IEnumerator RailEffect()
    {
        float effectTime = 0.01f;
        lineRend.startWidth = 0.1f;
        lineRend.endWidth = 0.1f;
        yield return new WaitForSeconds(effectTime);
        lineRend.startWidth = 1;
        lineRend.endWidth = 1;
        isEffect = false;
    }
}
