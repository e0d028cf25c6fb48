/*
 * Calls RemoveObj on the parent Target of any object tagged target, in each physics step it
 * touches this collider or stays in it as a trigger.
 */
using UnityEngine;

public class KillTrigger : MonoBehaviour
{
    void OnCollisionStay(Collision collision)
    {
        if (collision.gameObject.CompareTag("target")) { collision.gameObject.GetComponentInParent<Target>().RemoveObj(); }
    }
    void OnTriggerStay(Collider other)
    {
        if(other.gameObject.CompareTag("target")) { other.gameObject.GetComponentInParent<Target>().RemoveObj(); }
    }
    void OnDrawGizmos()
    {
        Gizmos.DrawWireCube(transform.position, new Vector3(15, 15, 15));
    }
}
