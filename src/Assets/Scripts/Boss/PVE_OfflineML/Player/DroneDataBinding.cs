/*
 * Maps drone motion and actions to Animator parameters. Setup stores the animator and hashes the
 * parameter names, and must run before any setter. Velocity works as a moving switch. A value of
 * zero or less eases both axes to 0 over half a second and blocks VelocityX/Z writes. A positive
 * value kills those tweens and lets axis values pass straight to the animator.
 */
using DG.Tweening;
using UnityEngine;

public class DroneDataBinding : MonoBehaviour
{
	private Tween tweenX;

	private Tween tweenZ;

	private bool isMoving;

	private float velX;

	private float velZ;

	private Animator animator;

	private int AnimVelocityX;

	private int AnimVelocityZ;

	private int AnimDead;

	private int AnimFire;

	public float Velocity
	{
		set
		{
			if (value <= 0f)
			{
				tweenX = DOTween.To(() => velX, delegate(float x)
				{
					velX = x;
				}, 0f, 0.5f).OnUpdate(delegate
				{
					animator.SetFloat(AnimVelocityX, velX);
				});
				tweenZ = DOTween.To(() => velZ, delegate(float x)
				{
					velZ = x;
				}, 0f, 0.5f).OnUpdate(delegate
				{
					animator.SetFloat(AnimVelocityZ, velZ);
				});
				isMoving = false;
			}
			else
			{
				isMoving = true;
				tweenX?.Kill();
				tweenZ?.Kill();
			}
		}
	}

	public float VelocityX
	{
		get
		{
			return velX;
		}
		set
		{
			if (isMoving)
			{
				velX = value;
				animator.SetFloat(AnimVelocityX, value);
			}
		}
	}

	public float VelocityZ
	{
		get
		{
			return velZ;
		}
		set
		{
			if (isMoving)
			{
				velZ = value;
				animator.SetFloat(AnimVelocityZ, value);
			}
		}
	}

	/// <summary>
	/// Any assigned value, even false, fires the Dead trigger.
	/// </summary>
	public bool Dead
	{
		set
		{
			animator.SetTrigger(AnimDead);
		}
	}

	public bool Fire
	{
		set
		{
			if (value)
			{
				animator.SetTrigger(AnimFire);
			}
		}
	}

	public void Setup(Animator _animator)
	{
		animator = _animator;
		AnimVelocityX = Animator.StringToHash("Velocity_X");
		AnimVelocityZ = Animator.StringToHash("Velocity_Z");
		AnimDead = Animator.StringToHash("Dead");
		AnimFire = Animator.StringToHash("Fire");
	}
}
