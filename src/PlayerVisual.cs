using System.Collections;
using UnityEngine;

/// <summary>
/// Sits on each character's model prefab. Holds the model's Animator and hoverboard trail, spins
/// the model for air tricks, turns it back upright, and blinks it while the player is invincible.
/// </summary>
public class PlayerVisual : MonoBehaviour
{
    [Header("Model References")]
    public Animator playerAnim;
    public GameObject hoverTrail;

    #region Trick Rotation
    [Header("Trick Rotation")]
    /// <summary>
    /// While set, a trick pose is kept; once cleared the model eases back upright.
    /// </summary>
    public bool slerpLock;
    public float slerpSpeed = 10f;
    Quaternion trickRot;
    bool isTricking;
    bool reachedTrick;
    #endregion

    [Header("Blinking")]
    public float blinkInterval = 0.1f;

    /// <summary>
    /// Rotations are local to the player, so upright means facing the way the player faces.
    /// </summary>
    void Update()
    {
        if (!isTricking) { return; }
        if (!reachedTrick)
        {
            transform.localRotation = Quaternion.Slerp(transform.localRotation, trickRot, slerpSpeed * Time.deltaTime);
            if (Quaternion.Angle(transform.localRotation, trickRot) < 1f) { reachedTrick = true; }
        }
        else if (!slerpLock)
        {
            transform.localRotation = Quaternion.Slerp(transform.localRotation, Quaternion.identity, slerpSpeed * Time.deltaTime);
            if (Quaternion.Angle(transform.localRotation, Quaternion.identity) < 1f) { RotRefresh(); }
        }
    }

    /// <summary>
    /// Spins the model toward a random pose for an air trick.
    /// </summary>
    public void RandomRot()
    {
        trickRot = Quaternion.Euler(Random.Range(-180f, 180f), Random.Range(-180f, 180f), Random.Range(-180f, 180f));
        isTricking = true;
        reachedTrick = false;
    }

    /// <summary>
    /// Sets the model upright to the player's facing at once and ends any trick.
    /// </summary>
    public void RotRefresh()
    {
        isTricking = false;
        transform.localRotation = Quaternion.identity;
    }

    /// <summary>
    /// Started by name from Player.Invincible: the model's renderers flash on and off for time,
    /// then each is back as it was.
    /// </summary>
    IEnumerator Blink(float time)
    {
        Renderer[] rends = GetComponentsInChildren<Renderer>();
        bool[] wasEnabled = new bool[rends.Length];
        for (int i = 0; i < rends.Length; i++) { wasEnabled[i] = rends[i].enabled; }

        bool visible = true;
        float endTime = Time.time + time;
        while (Time.time < endTime)
        {
            visible = !visible;
            for (int i = 0; i < rends.Length; i++) { rends[i].enabled = wasEnabled[i] && visible; }
            yield return new WaitForSeconds(blinkInterval);
        }

        for (int i = 0; i < rends.Length; i++) { rends[i].enabled = wasEnabled[i]; }
    }
}
