/*
 * Maps the boss's animation commands onto Animator parameters, caching each parameter's hash in
 * Setup; Setup must run before any setter, since every setter uses the stored animator.
 */
using UnityEngine;

public class BossMachineNormalDatabinding : MonoBehaviour
{
	private Animator animator;

    private int AnimThreaten;
    private int AnimFire;
	private int AnimFireRPG;
    private int AnimMove;
	private int AnimDead;
	/// <summary>
	/// Fires the Dead trigger whatever value is assigned.
	/// </summary>
	public bool Dead
	{
		set
		{
			animator.SetTrigger(AnimDead);
		}
	}

	public bool Threaten
    {
        set
        {
            if (value)
            {
                animator.SetTrigger(AnimThreaten);
            }
        }
    }

    public int Move
    {
        set
        {
            animator.SetInteger(AnimMove, value);
        }
    }

    public bool FireMiniGun
    {
        set
        {
            if (value)
            {
                animator.SetTrigger(AnimFire);
            }
        }
    }

    public bool FireRPG
    {
        set
        {
            if (value)
            {
                animator.SetTrigger(AnimFireRPG);
            }
        }
    }

    /// <summary>
    /// Only true does anything. Because the trigger setters act only on true, the false assignments
    /// below set no trigger, so in effect idling just resets Move to 0.
    /// </summary>
    public bool Idle
    {
        set
        {
            if (value)
            {
                Threaten = false;
                FireMiniGun = false;
                FireRPG = false;
                Move = 0;
            }
        }
    }

    public void Setup(Animator _animator)
    {
        animator = _animator;
        AnimThreaten = Animator.StringToHash("Threaten");
        AnimFire = Animator.StringToHash("Fire_MiniGun");
		AnimFireRPG = Animator.StringToHash("Fire_RPG");
		AnimMove = Animator.StringToHash("Move");
		AnimDead = Animator.StringToHash("Dead");
    }
}
