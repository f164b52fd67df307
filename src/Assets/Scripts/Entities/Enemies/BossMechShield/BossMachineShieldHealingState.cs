/*
 * Runs the boss's heal. OnEnter clears cooldown and animator flags, freezes movement and IK aim,
 * and starts OnHealing. Through OnUpdate it forces the rocket, minigun and threaten states to exit
 * on every frame while isHealing stays true. OnHealing raises the shield, starts the parent's HP
 * regeneration and waits until OnExit clears isHealing. It then finishes the heal and resumes the
 * path: the start route, the end of the path after a threat, or normal movement once the shield
 * animation is done.
 */
using System.Collections;
using UnityEngine;

[System.Serializable]
public class BossMachineShieldHealingState : FSMState
{
    public BossMachineShieldControl parent;
    public bool isHealing;


    public override void OnEnter()
    {
        parent.StopSFX();
        parent.isFinishAnimationHeal = false;
        isHealing = true;
        ResetAllAnimation();
        ResetCoolDown();
        parent.splineMovement.Pause(float.PositiveInfinity);
        // Turns off IK aiming so the heal animation plays without the gun tracking the player.
        parent.aim.solver.IKPositionWeight = 0f;
        parent.StopCoroutine(OnHealing());
        parent.StartCoroutine(OnHealing());
    }

    private void ResetCoolDown()
    {
        parent.isTimeCoolDown = false;
        parent.cooldown = 0;
    }

    private void StopAllAction()
    {
        // Calls each state's OnExit directly, since those states may still own coroutines or
        // weapon fire.
        parent.fireRPGState.OnExit();
        parent.fireState.OnExit();
        parent.threatenState.OnExit();
    }

    private void ResetAllAnimation()
    {
        parent.dataBinding.Move = 0;
        parent.dataBinding.FireMiniGun = false;
        parent.dataBinding.FireRPG = false;
        parent.dataBinding.EndHealing = false;
        parent.dataBinding.Healing = false;
    }

    public override void OnUpdate()
    {
        if (isHealing)
        {
            StopAllAction();
        }
    }

    /// <summary>
    /// Stays on WaitUntil until OnExit sets isHealing false, so the coroutine outlives the heal
    /// animation and then chooses where to go next.
    /// </summary>
    private IEnumerator OnHealing()
    {
        yield return new WaitForSeconds(0.5f);
        parent.dataBinding.Healing = true;
        yield return new WaitForSeconds(0.5f);
        parent.Shield = true;
        yield return new WaitForSeconds(1.5f);
        // Runs as a separate coroutine on the parent, so HP regeneration continues alongside this
        // routine.
        parent.StartCoroutine(parent.IncreaseHP());
        yield return new WaitUntil(() => isHealing == false);
        parent.HealingDone();

        yield return new WaitForSeconds(1.3f);

        // The start branch needs a current start waypoint; if none is set, nothing resumes from
        // here.
        if (parent.isStart == true)
        {
            if (parent.currPointOnStartWay != null)
            {
                parent.GoToState(parent.startMoveState, parent.currPointOnStartWay);
            }
        }
        else
        {
            // If healing interrupted a threat, the boss skips the rest of the threat and moves to
            // the end of its path.
            if (parent.threatenState.threaten)
            {
                parent.isThreaten = false;
                parent.splineMovement.Resume();
                parent.dataBinding.Move = -1;
                parent.OnCallEndPath();
            }
            else
            {
                // Normal movement resumes only once the shield is down and its animation reports
                // done; while the shield stays up, the boss stays put.
                if (parent.Shield == false)
                {
                    yield return new WaitUntil(() => parent.animationShield.isDone);
                    parent.Move();
                }
            }
        }
    }

    public override void OnExit()
    {
        isHealing = false;
    }
}
