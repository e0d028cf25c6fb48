/*
 * Parents the player to this platform while inside its trigger so it is carried along, and on exit
 * puts it back under playerFormerParent, the scene root if that is null.
 */
using UnityEngine;

public class MovingPlatform : MonoBehaviour
{
    public Transform playerFormerParent;
    GameObject PlayerObj;
    void Start()
    {
        PlayerObj = Player.current.gameObject;
    }
    private void OnTriggerEnter(Collider other)
    {
        if (other.gameObject == PlayerObj)
        {
            PlayerObj.transform.parent = transform; 
        }
    }
    private void OnTriggerExit(Collider other)
    {
        if (other.gameObject == PlayerObj) { PlayerObj.transform.parent = playerFormerParent; }
    }
}
