using System;
using UnityEngine;

/// <summary>A ragdoll bone of a soldier: a shot that meets it pushes that bone and hurts the soldier by body part.</summary>
public class EnemyRagdollOnDamaged : EnemyOnDamage
{
	private EnemyControl enemyControl;

	private Rigidbody bone;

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
		if (bone == null)
		{
			bone = GetComponent<Rigidbody>();
		}
		GetEnemyControl().OnApplyForceRagdoll(bone, force, point, damage, typeBodyHit, idWeapon, callback);
	}
}
