/*
 * Wraps the boss Animator in write-only properties: setting one to true fires its trigger, and
 * setting false does nothing. StartShooting and StartThrowing also clear the Idle bool so the
 * animator can leave idle. Setup must run first, since it stores the animator and hashes the
 * parameter names once; any setter used before then hits a null animator. IsPauseAnim freezes or
 * resumes playback through animator.speed.
 */
using UnityEngine;

public class BossLaserDataBinding : MonoBehaviour
{
    private Animator animator;

    private int AnimIdle;
    private int AnimStartShooting;
    private int AnimShoot;
    private int AnimStartThrowing;
    private int AnimThrow;
    private int AnimThrowBeHit;
    private int AnimOpenShield;
    private int AnimDead;

    public bool Idle { set { animator.SetBool(AnimIdle, value); } }
    public bool StartShooting { set { if (value) { animator.SetBool(AnimIdle, false); animator.SetTrigger(AnimStartShooting);} } }
    public bool Shoot { set { if (value) { animator.SetTrigger(AnimShoot); } } }
    public bool StartThrowing { set { if (value) { animator.SetBool(AnimIdle, false); animator.SetTrigger(AnimStartThrowing); } } }
    public bool Throw { set { if (value) { animator.SetTrigger(AnimThrow); } } }
    public bool ThrowBeHit { set { if (value) { animator.SetTrigger(AnimThrowBeHit); } } }
    public bool Dead { set { if (value) { animator.SetTrigger(AnimDead); } } }
    public bool IsPauseAnim
    {
        set
        {
            if (value)
            {
                animator.speed = 0f;
            }
            else
            {
                animator.speed = 1f;
            }
        }
    }

    public void Setup(Animator _animator)
    {
        this.animator = _animator;

        AnimIdle = Animator.StringToHash("Idle");
        AnimStartShooting = Animator.StringToHash("StartShooting");
        AnimShoot = Animator.StringToHash("Shoot");
        AnimStartThrowing = Animator.StringToHash("StartThrowing");
        AnimThrow = Animator.StringToHash("Throw");
        AnimThrowBeHit = Animator.StringToHash("ThrowBeHit");
        AnimDead = Animator.StringToHash("Dead");
    }
}
