/*
 * Handles the boss's rocket attack. OnEnter turns the boss toward a point picked by GetFireTarget,
 * drops the aim IK weight to zero and starts OnFireRPG. That timed routine shows the sniper
 * warning, halts spline movement, starts the RPG animation, fires one rocket and then calls OnExit
 * itself. OnExit raises the IK weight to 0.5 and clears the FireRPG animator flag. The target is
 * chosen only while the boss is alive; otherwise the previous posToFire is reused.
 */
using System.Collections;
using RootMotion.FinalIK;
using UnityEngine;

[System.Serializable]
public class BossMachineShieldFireRPGState : FSMState
{
    public BossMachineShieldControl parent;
    public bool isAttack = false;
    public Vector3 posToFire = Vector3.zero;
    private Coroutine fireRoutine;

    public override void OnEnter()
    {
        parent.StopSFX();
        if (parent.isAlive == true)
        {
            GetFireTarget();
        }

        isAttack = true;
        parent.aim.solver.IKPositionWeight = 0.0f;
        // Stops a still-running volley so that entering the state again never runs two sequences
        // at once.
        if (fireRoutine != null)
        {
            parent.StopCoroutine(fireRoutine);
        }
        fireRoutine = parent.StartCoroutine(OnFireRPG());
    }

    /// <summary>
    /// Times the attack from the warning: movement stops at 0.5 s, the animation starts at 1.0 s,
    /// the rocket launches about 0.107 s later, and OnExit runs after roughly 2.25 s in all.
    /// </summary>
    IEnumerator OnFireRPG()
    {
        SingletonMono<UIIngame>.instance.WarningSniper();
        yield return new WaitForSeconds(0.5f);
        parent.splineMovement.Pause(float.PositiveInfinity);
        parent.dataBinding.Move = 0;
        yield return new WaitForSeconds(0.5f);
        parent.PlayFireRPG();
        parent.dataBinding.FireRPG = true;
        yield return new WaitForSeconds(0.1067f);
        parent.weaponEnemyRPG.Shooting(posToFire);
        yield return new WaitForSeconds(0.1433f);
        parent.weaponEnemyRPG.StopShooting();
        yield return new WaitForSeconds(1f);
        OnExit();
    }

    public override void OnExit()
    {
        isAttack = false;
        parent.aim.solver.IKPositionWeight = 0.5f;
        parent.weaponEnemyRPG.StopShooting();
        parent.dataBinding.FireRPG = false;
        if (fireRoutine != null)
        {
            parent.StopCoroutine(fireRoutine);
            fireRoutine = null;
        }
    }

    /// <summary>
    /// Picks the player's next cover if the boss is within 0.5 units of it, otherwise the current
    /// cover under the same test, otherwise the target raised by 0.1. For example, with next cover
    /// 3 units away and current cover 0.4 away, the current cover wins.
    /// </summary>
    private void GetFireTarget()
    {
        Vector3 currPos = SingletonMono<PlayerControl>.instance.characterMotor.GetCurrentCoverPosition().position;
        Vector3 nextPos = SingletonMono<PlayerControl>.instance.characterMotor.GetNextCoverPosition().position;
        Vector3 pPos = parent.target.position;
        float nextDis = Mathf.Abs((nextPos - parent.trans.position).magnitude);
        float currentDis = Mathf.Abs((currPos - parent.trans.position).magnitude);
        if (nextDis <= 0.5f)
        {
            posToFire = nextPos;
        }
        else if (currentDis <= 0.5f)
        {
            posToFire = currPos;
        }
        else
        {
            posToFire = new Vector3(pPos.x, pPos.y + 0.1f, pPos.z);
        }

        Vector3 _direction = (posToFire - parent.trans.position);
        Quaternion _lookRotation = Quaternion.LookRotation(_direction, Vector3.up);
        // Zeroing x and z keeps only the turn about the vertical axis, so the boss faces the point
        // without pitching up or down.
        _lookRotation.x = 0;
        _lookRotation.z = 0;
        parent.trans.rotation = _lookRotation;
    }
}
