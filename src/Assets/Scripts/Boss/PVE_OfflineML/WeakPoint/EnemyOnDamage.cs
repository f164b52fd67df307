using System;
using UnityEngine;

/// <summary>A hit box of an enemy: a shot or a laser that meets its collider hands the hit to it.</summary>
public abstract class EnemyOnDamage : MonoBehaviour
{
	public TypeBodyHit typeBodyHit;

	public virtual void ApplyDamage(Vector3 force, Vector3 point, int damage, int idWeapon, Action<object> callback = null)
	{
	}
}
