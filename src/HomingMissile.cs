/*
 * Flies a Rigidbody along its forward axis at RocketVelocity, which Update raises by VelocityRate
 * per frame up to MaxVelocity. Each physics step turns it at most turn degrees toward a point 2
 * units above target; with no target, the Bullet's lifetime is set to 0.
 */
using UnityEngine;

public class HomingMissile : MonoBehaviour
{
    public Transform target;
    Rigidbody rb;
    Bullet bullet;

    public float RocketVelocity;
    public float MaxVelocity;
    public float VelocityRate;
    public float turn;
    void Start()
    {
        rb = GetComponent<Rigidbody>();
        bullet = GetComponent<Bullet>();
    }

    /// <summary>
    /// OnEnable runs before Start, so components are fetched here too, and each enabling restarts
    /// the speed at 5.
    /// </summary>
    void OnEnable()
    {
        rb = GetComponent<Rigidbody>();
        bullet = GetComponent<Bullet>();
        RocketVelocity = 5;
    }
    void Update()
    {
        if (RocketVelocity < MaxVelocity) { RocketVelocity += VelocityRate; }
    }
    private void FixedUpdate()
    {
        rb.velocity = transform.forward * RocketVelocity;
        if (target != null)
        {
            Quaternion newRot = Quaternion.LookRotation(new Vector3(target.position.x, target.position.y + 2, target.position.z) - transform.position);
            rb.MoveRotation(Quaternion.RotateTowards(transform.rotation, newRot, turn));
        }
        else { bullet.lifetime = 0; }
    }
}
