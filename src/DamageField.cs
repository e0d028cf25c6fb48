/*
 * In every physics step where a Player-tagged collider stays inside this trigger, the player
 * receives damage with the set knockback type.
 */
using UnityEngine;

public class DamageField : MonoBehaviour
{
    public Player playerInf;
    public int damage;
    public Player.KnockbackTypes knockbackFlag;
    public float snare;
    private void Start()
    {
        playerInf = Player.current;
    }
    private void OnTriggerStay(Collider other)
    {
        if (other.CompareTag("Player")) { playerInf.RecieveDamage(damage, knockbackFlag, true); }
    }
}
