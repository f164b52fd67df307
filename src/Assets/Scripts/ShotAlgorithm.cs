using DG.Tweening;
using PathologicalGames;
using UnityEngine;

/// <summary>How a gun's shot reaches its target: the aim along the camera with the gun's spread, and what a hit does.</summary>
public abstract class ShotAlgorithm
{
    public abstract void FireHandle(WeaponAbstract weapon);

    // The first collider along the aim within the gun's range.
    protected bool Aim(WeaponAbstract weapon, out RaycastHit hit, out Vector3 direction)
    {
        Transform transDirection = weapon.weaponControl.transDirection;
        float spread = (100f - weapon.currentAccuracy) * 0.001f;
        direction = (transDirection.forward + transDirection.right * Random.Range(-spread, spread) + transDirection.up * Random.Range(-spread, spread)).normalized;
        return Physics.Raycast(transDirection.position, direction, out hit, weapon.range, weapon.layerMaskShot);
    }

    // An enemy's hit box takes the gun's damage (its body part decides how much), the surface shows its impact.
    protected void OnHit(WeaponAbstract weapon, RaycastHit hit, Vector3 direction)
    {
        EnemyOnDamage enemyOnDamage = hit.collider.GetComponent<EnemyOnDamage>();
        Transform prefabImpact = weapon.prefabImpactConcrete;
        if (hit.collider.CompareTag("Shield"))
        {
            prefabImpact = weapon.prefabImpactShield;
        }
        else if (enemyOnDamage != null)
        {
            prefabImpact = weapon.prefabImpactEnemy;
        }
        else if (hit.collider.CompareTag("Metal"))
        {
            prefabImpact = weapon.prefabImpactMetal;
        }
        else if (hit.collider.CompareTag("Dirt"))
        {
            prefabImpact = weapon.prefabImpactDirt;
        }
        Transform impact = PoolManager.Pools["PoolBulletPlayer"].Spawn(prefabImpact, hit.point, Quaternion.LookRotation(-direction));
        impact.GetComponent<BulletImpact>().Settup("PoolBulletPlayer", true);
        if (enemyOnDamage != null)
        {
            enemyOnDamage.ApplyDamage(direction * weapon.damage, hit.point, weapon.damage, weapon.idWeapon);
        }
    }

    // A tracer or a projectile flies from the muzzle to the end of the shot.
    protected void Fly(Transform prefab, Vector3 from, Vector3 to, float speed, TweenCallback onArrive)
    {
        SpawnPool pool = PoolManager.Pools["PoolBulletPlayer"];
        Transform bullet = pool.Spawn(prefab, from, Quaternion.LookRotation(to - from));
        bullet.DOMove(to, Vector3.Distance(from, to) / speed).SetEase(Ease.Linear).OnComplete(() =>
        {
            pool.Despawn(bullet);
            if (onArrive != null)
            {
                onArrive();
            }
        });
    }
}
