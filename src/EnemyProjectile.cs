/*
 * Moves an enemy projectile straight along its forward axis every frame and, on entering any
 * trigger, spawns the optional impact effect by name and passes itself to ObjectPool.Remove. When
 * facePlayer is set, it turns toward a point 1.2 units above the player's position whenever it is
 * enabled. Only colliders tagged Player take damage.
 */
using System.Collections.Generic;
using UnityEngine;

public class EnemyProjectile : MonoBehaviour
{
    public float Speed;
    public int damage;
    public Player.KnockbackTypes knockbackType;
    public bool pierceArmor;
    public GameObject collideEffect;
    public AudioClip explode;
    Player playerInf;
    Transform playerTarget;
    public bool facePlayer;


    private void Awake()
    {
        // Leaves the object inactive until something activates it, which runs OnEnable and the
        // aiming there.
        gameObject.SetActive(false);
    }
    void Start()
    {
        if (facePlayer)
        {
            playerInf = Player.current;
            playerTarget = playerInf.transform;
            Vector3 playerTargetPos = new Vector3(playerTarget.position.x, playerTarget.position.y + 1.2f, playerTarget.position.z);
            transform.LookAt(playerTargetPos);
        }
    }

    void OnEnable()
    {
        if (facePlayer)
        {
            playerInf = Player.current;
            playerTarget = playerInf.transform;
            Vector3 playerTargetPos = new Vector3(playerTarget.position.x, playerTarget.position.y + 1.2f, playerTarget.position.z);
            transform.LookAt(playerTargetPos);
        }
    }

    public void SetLookRotation(Transform gunEnd)
    {
        // Replaces any facing set in OnEnable with the gun end's direction.
        this.transform.forward = gunEnd.forward;
    }

    // Update is called once per frame
    void Update()
    {
        // Speed is in units per second because it is scaled by the frame time.
        transform.position += (transform.forward * Speed) * Time.deltaTime;
    }

    private void OnTriggerEnter(Collider other)
    {
        if (collideEffect)
            ObjectPool.Spawn(collideEffect.name, transform.position, Quaternion.identity);
        ObjectPool.Remove(gameObject);
        if (other.CompareTag("Player"))
        {
            // playerInf is only cached when facePlayer is true, so it is filled in here otherwise.
            if (playerInf == null)
                playerInf = Player.current;
            playerInf.RecieveDamage(damage, knockbackType, pierceArmor);
        }
    }
}
