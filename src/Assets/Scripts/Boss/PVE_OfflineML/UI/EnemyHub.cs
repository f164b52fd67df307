/*
 * Base for enemy health displays; every method is an empty virtual, so subclasses override only
 * what they use.
 */
using UnityEngine;

public class EnemyHub : MonoBehaviour
{
	public virtual void Setup()
	{
	}

	public virtual void Setup(Transform _target)
	{
	}

	public virtual void UpdateHealth(float fillAmount)
	{
	}

	public virtual void UpdatePriority(string priorityText)
	{
	}
}
