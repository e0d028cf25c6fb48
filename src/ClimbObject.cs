/*
 * A ladder trigger. While the player is inside it and off the hoverboard, it keeps their movement
 * in the climbing action and forces both the player and the model to playerRotation on every
 * physics step. Leaving the trigger starts PlayerMovement's ResetClimb coroutine with false.
 */
using UnityEngine;

public class ClimbObject : MonoBehaviour
{

    Player playerInf;

    Transform playerPos;

    public float ladderForce = 8000;

    public Vector3 playerRotation;

    void Start()
    {
        playerInf = Player.current;

        playerPos = playerInf.transform;
    }

    void Update()
    {

    }
    private void OnTriggerStay(Collider other)
    {
        if (other.CompareTag("Player") && playerInf.EnableHBoard == false)
        {
            playerInf.playerMov.currentAction = PlayerMovement.OnFootAction.climbing;
            playerInf.transform.rotation = Quaternion.Euler(playerRotation);
            playerInf.playerModel.transform.rotation = Quaternion.Euler(playerRotation);
        }
    }

    private void OnTriggerExit(Collider other)
    {
        if (other.CompareTag("Player") && playerInf.EnableHBoard == false)
        {
            playerInf.playerMov.StartCoroutine("ResetClimb", false);
        }
    }
}
