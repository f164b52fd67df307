/*
 * Turns boss state changes into Animator parameters. Setup stores the animator and hashes the five
 * parameter names once, and every property writes to the animator immediately, so Setup must run
 * before any property is used.
 */
using UnityEngine;

public class BossSpiderMachineDataBinding : MonoBehaviour
{
    private bool threaten;
    private float vel;

    private Animator animator;
    private int AnimDead;
    private int AnimAttack;
    private int AnimAttackIndex;
    private int AnimThreaten;
    private int AnimVelocity;

    public bool Dead
    {
        set { if (value) animator.SetTrigger(AnimDead); }
    }

    public int AttackIndex
    {
        set
        {
            // Fires the attack trigger with the chosen index (1 for RPG, 2 for flamethrower in the
            // controller's states) and zeroes velocity so the attack doesn't blend with walking.
            animator.SetTrigger(AnimAttack);
            animator.SetInteger(AnimAttackIndex, value);
            vel = 0;
            animator.SetFloat(AnimVelocity, vel);
        }
    }

    public bool Threaten
    {
        get
        {
            return threaten;
        }
        set
        {
            // Setting false only stores the flag; the animator is told nothing.
            threaten = value;
            if (value)
            {
                vel = 0;
                animator.SetFloat(AnimVelocity, vel);
                animator.SetTrigger(AnimThreaten);
            }
        }
    }

    public float Velocity
    {
        get
        {
            return vel;
        }
        set
        {
            vel = value;
            animator.SetFloat(AnimVelocity, value);
        }
    }

    public void Setup(Animator _animator)
    {
        animator = _animator;

        AnimDead = Animator.StringToHash("Dead");
        AnimAttack = Animator.StringToHash("Attack");
        AnimAttackIndex = Animator.StringToHash("AttackIndex");
        AnimThreaten = Animator.StringToHash("Threaten");
        AnimVelocity = Animator.StringToHash("Velocity");
    }
}
