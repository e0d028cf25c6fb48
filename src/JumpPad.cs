/*
 * When the player enters, plays JumpPadSfx through ObjectPool and pushes its Rigidbody along its
 * local up axis with Velocity × 5000, 10,000,000 by default; holding Fire2 also calls
 * PlayerVisual.RandomRot.
 */
using UnityEngine;

public class JumpPad : MonoBehaviour
{
    public AudioClip JumpPadSfx;
    public float Velocity = 2000;
    void OnTriggerEnter(Collider other)
    {
        if (other.gameObject.CompareTag("Player"))
        {
            ObjectPool.PlaySound(JumpPadSfx, 1f);
            other.gameObject.GetComponent<Rigidbody>().AddRelativeForce(0, Velocity * 5000, 0);
            if (Input.GetButton("Fire2"))
            {
                other.gameObject.GetComponentInChildren<PlayerVisual>().RandomRot();
            }
        }
    }
}
