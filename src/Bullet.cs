using UnityEngine;

/// <summary>
/// A player projectile from the ObjectPool, tagged "bullet" so cars stop for it. It damages the
/// Target it enters and goes back to the pool on a hit, on a wall, or when its lifetime runs out.
/// </summary>
public class Bullet : MonoBehaviour
{
    [Header("Damage")]
    public int minDamage = 5;
    public int maxDamage = 10;

    [Header("Lifetime")]
    [Tooltip("Seconds left before the bullet returns to the pool; reset each time it is spawned.")]
    public float lifetime = 3f;
    float m_lifetime;

    [Header("Effects")]
    [Tooltip("Spawned from the ObjectPool by name where the bullet hits.")]
    public GameObject hitEffect;

    bool hasHit;

    void Awake()
    {
        m_lifetime = lifetime;
    }

    void OnEnable()
    {
        // Pooled bullets are reused, so each spawn starts a fresh lifetime.
        lifetime = m_lifetime;
        hasHit = false;
    }

    void Update()
    {
        lifetime -= Time.deltaTime;
        if (lifetime <= 0) { ObjectPool.Remove(gameObject); }
    }

    void OnTriggerEnter(Collider other)
    {
        OnHit(other);
    }

    void OnCollisionEnter(Collision collision)
    {
        OnHit(collision.collider);
    }

    /// <summary>
    /// Targets take player damage from minDamage to maxDamage; the player, other bullets and
    /// triggers are passed through, any other solid stops the bullet.
    /// </summary>
    void OnHit(Collider other)
    {
        if (hasHit) { return; }
        if (other.CompareTag("target"))
        {
            Target target = other.GetComponentInParent<Target>();
            if (target != null) { target.RecieveDamage(Random.Range(minDamage, maxDamage + 1), true); }
        }
        else if (other.isTrigger || other.CompareTag("Player") || other.CompareTag("bullet"))
        {
            return;
        }

        hasHit = true;
        if (hitEffect) { ObjectPool.Spawn(hitEffect.name, transform.position, Quaternion.identity); }
        ObjectPool.Remove(gameObject);
    }
}
