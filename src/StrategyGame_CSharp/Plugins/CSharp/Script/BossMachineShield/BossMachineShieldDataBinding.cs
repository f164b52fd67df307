/*
 * Wraps the boss Animator in write-only properties that turn into parameter calls using hashes
 * cached in Setup, which must run before any property is set. Trigger properties fire only on
 * true. EndHealing and Move write their value directly. Setting Idle to true sets Move to 0 and
 * EndHealing to false; the trigger properties it sets to false do nothing.
 */
using UnityEngine;

public class BossMachineShieldDataBinding : MonoBehaviour
{
    private Animator animator;

    int AnimHealing;
    int AnimEndHealing;

    int AnimThreaten;

    int AnimFire;
    int AnimFireRPG;
    int AnimMove;
    int AnimDead;

    public bool Healing { set { if (value) animator.SetTrigger(AnimHealing); } }
    public bool EndHealing { set { animator.SetBool(AnimEndHealing, value); } }
    public bool Dead { set { if (value) animator.SetTrigger(AnimDead); } }
    public bool Threaten { set { if (value) animator.SetTrigger(AnimThreaten); } }

    public int Move { set { animator.SetInteger(AnimMove, value); } }

    public bool FireMiniGun { set { if (value) animator.SetTrigger(AnimFire); } }

    public bool FireRPG { set { if (value) animator.SetTrigger(AnimFireRPG); } }

    public bool Idle
    {
        set
        {
            if (value)
            {
                Healing = false;
                EndHealing = false;
                Threaten = false;
                Move = 0;
                FireMiniGun = false;
                FireRPG = false;
            }
        }
    }

    public void Setup(Animator _animator)
    {
        animator = _animator;
        AnimHealing = Animator.StringToHash("Healing");
        AnimEndHealing = Animator.StringToHash("EndHealing");
        AnimThreaten = Animator.StringToHash("Threaten");
        AnimFire = Animator.StringToHash("Fire_MiniGun");
        AnimFireRPG = Animator.StringToHash("Fire_RPG");
        AnimMove = Animator.StringToHash("Move");
        AnimDead = Animator.StringToHash("Dead");
    }
}
