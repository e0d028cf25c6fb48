/*
 * At start, every collider in this object and its children, except this object's first collider,
 * is set to ignore collisions with that collider.
 */
using UnityEngine;

public class IgnoreChildsCollision : MonoBehaviour
{
    public Collider[] childrenColliders;
    void Start()
    {
        childrenColliders = GetComponentsInChildren<Collider>();
        foreach (Collider childCollider in childrenColliders) { if (childCollider != GetComponent<Collider>()) { Physics.IgnoreCollision(childCollider, GetComponent<Collider>()); } }
    }
}
