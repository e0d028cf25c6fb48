/*
 * Moves the shard along its forward axis each frame with rising speed while turning it toward a
 * point 2 units above the player.
 */
using UnityEngine;

public class ExpShard : MonoBehaviour
{
    public float ShardVelocity = 80;
    public float MaxVelocity = 800;
    public float VelocityRate = 25;
    public float turn = 600;
    public Transform baseTarget;
    Transform player;
    Weapon playerWep;
    public Vector3 m_velocity;
    public bool lookAtPlayer;
    void Start()
    {
        player = Player.current.transform;
        playerWep = player.GetComponent<Weapon>();
    }
    private void OnEnable()
    {
        m_velocity = Vector3.zero;
    }
    void Update()
    {
        // Speed grows by VelocityRate per frame and can overshoot: from 80 in steps of 25 it stops
        // at 805.
        if (ShardVelocity < MaxVelocity) { ShardVelocity += VelocityRate; }
        m_velocity = transform.forward * ShardVelocity * Time.deltaTime;
        transform.position += m_velocity;
        if (player != null)
        {
            Quaternion newRot = Quaternion.LookRotation(new Vector3(player.position.x, player.position.y + 2, player.position.z) - transform.position);
            // turn is the most degrees per frame, so the default 600 points straight at the player
            // at once.
            transform.rotation = Quaternion.RotateTowards(transform.rotation, newRot, turn);
        }
    }
    private void FixedUpdate()
    {
    }
}
