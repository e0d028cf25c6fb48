using System.Collections;
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// Handles the Character expression feature. 
/// Basically a visual system that holds data for certain animations and the player themselves
/// </summary>
public class Charexpression : MonoBehaviour
{
    [Header("General Data")]
    public bool isPlayer;
    bool isIdle = true;
    Player playerInf;

    [Header("Expression Materials")]
    public Material idle;
    public Material blink;
    public Material happy;
    public Material angry;
    public Material hurt;

    Renderer rend;
    float blinkhit;

    void Start()
    {
        rend = GetComponent<Renderer>();
        playerInf = FindObjectOfType<Player>();
    }
    void Update()
    {
        // Expressions freeze while the game is paused at a time scale of zero.
        if(Time.timeScale > 0) Expression();
    }

    /// <summary>
    /// Controls when to apply expressions.
    /// </summary>
    private void Expression()
    {
        // Only runs this block if charexpression is attached to the player.
        if (isPlayer)
        {
            // The checks run in priority order, with hurt first and then angry, and each returns
            // so a lower one cannot overwrite it.
            if (playerInf.isInvincible)
            {
                rend.material = hurt;
                isIdle = false;
                return;
            }
            if (Input.GetButton("Fire2") || Input.GetButton("Fire1") || playerInf.isSpinning)
            {
                rend.material = angry;
                isIdle = false;
                return;
            }
            // The idle material is restored on the first frame after hurt or angry ends, not every
            // frame, so a blink keeps showing.
            if(!isIdle || Input.GetButtonUp("Fire2") || Input.GetButtonUp("Fire1")) rend.material = idle;
            isIdle = true;
        }

        // Implementing a blink.
        if (Random.Range(1, 150) == 50 && isIdle)
        {
            rend.material = blink;
            StartCoroutine("RefreshMe");
        }

    }

    /// <summary>
    /// Switches the blink back to idle after 0.09 seconds, even if another expression was set in
    /// the meantime.
    /// </summary>
    IEnumerator RefreshMe()
    {
        yield return new WaitForSeconds(0.09f);
        rend.material = idle;
    }
}
