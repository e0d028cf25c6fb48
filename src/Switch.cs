/*
 * Sets the animator's isPressed flag while the player touches this collider and clears it when the
 * player's contact ends; other objects are ignored.
 */
using UnityEngine;

public class Switch : MonoBehaviour
{

    private Animator SwitchAnim;

    private void Awake()
    {
        SwitchAnim = GetComponent<Animator>();
    }
    void OnCollisionStay(Collision collision)
    {
        if(collision.gameObject.CompareTag("Player"))
        {
            SwitchAnim.SetBool("isPressed", true);
        }
    }

    private void OnCollisionExit(Collision collision)
    {
        // Only the player leaving clears the pressed state.
        if(collision.gameObject.CompareTag("Player"))
        {
            SwitchAnim.SetBool("isPressed", false);
        }
    }
}
