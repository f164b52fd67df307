/*
 * Hit receiver on an enemy's collider. It passes damage to the nearest EnemyControl among its
 * parents, found on first use and cached. Hits are skipped when there is no controller or it is
 * dead.
 */
using System;
using UnityEngine;

public class EnemyOfflineOnDamaged : EnemyOnDamage
{
	private EnemyControl enemyControl;

	private EnemyControl GetEnemyControl()
	{
		if (enemyControl == null)
		{
			enemyControl = GetComponentInParent<EnemyControl>();
		}
		return enemyControl;
	}

	public override void ApplyDamage(Vector3 force, Vector3 point, int damage, int idWeapon, Action<object> callback = null)
	{
		if (!(GetEnemyControl() == null) && GetEnemyControl().isAlive)
		{
			GetEnemyControl().OnDamage(damage, typeBodyHit, idWeapon);
		}
	}
}
