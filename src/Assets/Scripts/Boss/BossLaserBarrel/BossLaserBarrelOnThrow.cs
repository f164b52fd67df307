using UnityEngine;

/// <summary>A barrel the laser boss has thrown: where it lands it explodes and hurts the player within its radius.</summary>
public class BossLaserBarrelOnThrow : MonoBehaviour
{
    [SerializeField] private float explodeRadiusEffect = 5f;

    [SerializeField] private Transform explosion;

    private int damage;

    public void Setup(int damage)
    {
        this.damage = damage;
    }

    public void Explode()
    {
        if (Vector3.Distance(transform.position, SingletonMono<PlayerControl>.instance.GetPlayerPosHealth()) <= explodeRadiusEffect)
        {
            SingletonMono<PlayerControl>.instance.OnTakeDamage(damage);
        }
        Instantiate(explosion, transform.position, transform.rotation);
        Destroy(gameObject);
    }
}
