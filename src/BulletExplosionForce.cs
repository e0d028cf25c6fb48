/*
 * When the object is enabled, it pushes away every collider tagged "target" within the radius: it
 * turns off the target's agent, then adds an explosion force and marks it hurt. Awake deactivates
 * the object, so the blast fires only when something later reactivates it, and again on each
 * reactivation.
 */
using UnityEngine;

public class BulletExplosionForce : MonoBehaviour
{
    public bool useBulletPosition = true;
    public float force;
    public Vector3 explosionPos;
    public float radius;
    public float upwardsModifier;
    public ForceMode mode;

    private void Awake()
    {
        gameObject.SetActive(false);

    }
    private void OnEnable()
    {
        if (useBulletPosition)
        {
            // The centre follows the object's current position at each enable. When false, the
            // explosionPos set in the inspector is used as is.
            explosionPos = this.transform.position;
        }

        Collider[] overlappedColliders =
            Physics.OverlapSphere(explosionPos, radius);
        for (int i = 0; i < overlappedColliders.Length; i++)
        {
            var nearbyObject = overlappedColliders[i].GetComponent<Rigidbody>();
            if (overlappedColliders[i].CompareTag("target"))
            {
                Target tgt = overlappedColliders[i].GetComponent<Target>();

                if (tgt != null)
                {
                    if (tgt.targetAgent != null)
                    {
                        tgt.targetAgent.enabled = false;
                    }
                    

                    // A target without a rigidbody still loses its agent but gets no force and is
                    // not marked hurt.
                    if (tgt.targetRB != null)
                    {
                        tgt.RecieveUpwardsForce(100);
                        tgt.targetRB.AddExplosionForce(force, explosionPos, radius, upwardsModifier, mode);
                        tgt.isHurt = true;
                    }
                }
            }
        }
    }
}
