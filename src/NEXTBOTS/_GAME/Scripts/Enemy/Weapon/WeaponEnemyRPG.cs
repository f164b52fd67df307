using UnityEngine;
using PathologicalGames;

/// <summary>An enemy's rocket launcher: each shot sends one homing rocket from its muzzle at the target.</summary>
public class WeaponEnemyRPG : WeaponEnemy
{
    [SerializeField] private Transform prefabRocket;

    [SerializeField] private Transform transSpawnRocket;

    private float radiusRPG;

    public override void Setup(DataCreateEnemyWeapon dataWeapon)
    {
        base.Setup(dataWeapon);
        originDamage = realDamage = dataWeapon.damageRPG;
        radiusRPG = dataWeapon.radiusRPG;
    }

    public override void Shooting(Vector3 targetPos)
    {
        Transform rocket = PoolManager.Pools["PoolBulletEnemy"].Spawn(prefabRocket, transSpawnRocket.position, transSpawnRocket.rotation);
        rocket.SetParent(null);
        rocket.GetComponent<BulletEnemyRocket>().Setup(targetPos, originDamage, radiusRPG);
    }

    public override void StopShooting()
    {
        if (isReload)
        {
            Reload();
        }
    }
}
