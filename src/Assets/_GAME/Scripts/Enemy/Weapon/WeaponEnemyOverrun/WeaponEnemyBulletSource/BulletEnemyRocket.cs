/*
 * Homing rocket that, each physics step, turns partway toward a fixed target point and sets its
 * Rigidbody velocity, but only while that point is still ahead. It explodes when a raycast one
 * step long hits `layerMask` or when it comes within 0.5 units of the target. The explosion
 * damages the player if they are within `explodeRadiusEffect`, spawns the effect and despawns the
 * rocket into "PoolBulletEnemy". Setup must run after each spawn, because it caches the Rigidbody
 * and aims the rocket.
 */
using UnityEngine;
using PathologicalGames;
using DG.Tweening;

public class BulletEnemyRocket : MonoBehaviour
{
    [SerializeField] private float explodeRadiusEffect = 3, timer = 4, homingSensitivity = 0.1f, rocketVelocity;

    [SerializeField] private LayerMask layerMask;

    RaycastHit hit;

    Rigidbody rgBody;

    Vector3 targetPos;

    [SerializeField] private Transform explosion;

    Transform trans;

    int damage;

    Vector3 playerCoverPos;

    bool isDistanceSmaller;

    void Awake()
    {
        trans = transform;
    }

    public void Setup(Vector3 _target, int _damage, float explodeRadiusEffect = 0)
    {
        targetPos = _target;
        damage = _damage;
        // A caller that omits the radius sets it to 0, which replaces the inspector value.
        this.explodeRadiusEffect = explodeRadiusEffect;

        Vector3 dir = targetPos - trans.position;

        dir.Normalize();

        trans.forward = dir;

        rgBody = GetComponent<Rigidbody>();
    }

    void FixedUpdate()
    {
        Vector3 vecLocal = trans.InverseTransformPoint(targetPos);

        float distance = Vector3.Distance(targetPos, trans.position);

        // A positive local z means the target is in front. Once the rocket has passed it, steering
        // and velocity updates stop and the rocket keeps its last velocity.
        if (vecLocal.z > 0)
        {
            Vector3 characterRelative = targetPos - trans.position;

            Quaternion characterRelativeRotation = Quaternion.LookRotation(characterRelative);
            // Each step turns the rocket by `homingSensitivity` of the remaining angle; at 0.1, a
            // 50° error shrinks to 45°.
            trans.rotation = Quaternion.Slerp(trans.rotation, characterRelativeRotation, homingSensitivity);

            rgBody.velocity = trans.forward * rocketVelocity;
        }

        if (Physics.Raycast(trans.position, trans.forward, out hit, rocketVelocity * Time.fixedDeltaTime, layerMask))
        {
            Explode();
        }
        else if (distance <= 0.5f)
        {
            Explode();
        }
    }

    void Explode()
    {
        if (Vector3.Distance(trans.position, SingletonMono<PlayerControl>.instance.GetPlayerPosHealth()) <= explodeRadiusEffect)
        {
            SingletonMono<PlayerControl>.instance.OnTakeDamage(damage);
        }
        PoolManager.Pools["PoolBulletEnemy"].Spawn(explosion, trans.position, trans.rotation);
        PoolManager.Pools["PoolBulletEnemy"].Despawn(trans);
    }
}
