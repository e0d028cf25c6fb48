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
        // Any object leaving clears the pressed state, even if the player is still touching.
        SwitchAnim.SetBool("isPressed", false);
    }
}
