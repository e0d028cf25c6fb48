using UnityEngine;

/// <summary>
/// This script handles positioning/orienting the beginning
/// world position for the Player entity and camera entities.
/// </summary>
public class Info_playerstart : MonoBehaviour
{
    GameObject PlayerSpawn;
    CameraFollowTELRILIN camInf;

    void Awake()
    {
        // Runs in Awake so the camera is placed before other scripts use it in Start.
        camInf = FindObjectOfType<CameraFollowTELRILIN>();
        camInf.transform.position = this.transform.position;
        camInf.transform.rotation = this.transform.rotation;
        PlayerSpawn = Resources.Load("resource_player/Player") as GameObject;
    }

    void Start()
    {
        // Requires a scene object named "---Player" as the parent, and a Player prefab under
        // Resources.
        GameObject player = Instantiate(PlayerSpawn, this.transform.position, Quaternion.identity, GameObject.Find("---Player").transform);
        player.name = "Player";
        player.transform.rotation = this.transform.rotation;
        // The follow target is found by name after spawning, so the prefab must contain
        // "CameraFollow".
        camInf.CameraFollowObj = GameObject.Find("CameraFollow");
        // The marker removes itself once the player has spawned.
        Destroy(this.gameObject);
    }
}
