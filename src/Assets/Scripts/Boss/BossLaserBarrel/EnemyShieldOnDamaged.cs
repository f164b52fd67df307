/*
 * Forwards damage hitting this object to the BossLaserBarrelBeforeThrow in its parents, passing on
 * only the amount.
 */
using UnityEngine;
using System;

public class EnemyShieldOnDamaged : EnemyOnDamage
{
    BossLaserBarrelBeforeThrow enemyShield;
    BossLaserBarrelBeforeThrow GetEnemyShield()
    {
        // Searches the parents on each call until one is found, then reuses the cached reference.
        if (enemyShield == null)
        {
            enemyShield = GetComponentInParent<BossLaserBarrelBeforeThrow>();
        }

        return enemyShield;
    }

    public override void ApplyDamage(Vector3 force, Vector3 point, int damage, int idWeapon, Action<object> callback = null)
    {
        if (GetEnemyShield() == null)
        {
            return;
        }

        GetEnemyShield().OnDamage(damage);
    }
}
