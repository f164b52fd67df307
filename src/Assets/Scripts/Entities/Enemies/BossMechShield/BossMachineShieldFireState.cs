/*
 * Handles the boss's minigun attack. OnEnter aims the boss with GetFireTarget, pauses spline
 * movement and starts FireMiniGun. That routine raises the animator flag, fires a burst at
 * posToFire and then clears isAttack; it never leaves the state itself. OnUpdate calls OnExit as
 * soon as the healing state reports isHealing. OnExit sets the IK weight to zero, stops the weapon
 * and kills the routine.
 */
using System.Collections;
using RootMotion.FinalIK;
using UnityEngine;

[System.Serializable]
public class BossMachineShieldFireState : FSMState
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
        parent.splineMovement.Pause(float.PositiveInfinity);
        parent.dataBinding.Move = 0;
        // Kills an older burst so that re-entry restarts the timing rather than stacking two
        // routines.
        if (fireRoutine != null) parent.StopCoroutine(fireRoutine);
        fireRoutine = parent.StartCoroutine(FireMiniGun());
    }

    /// <summary>
    /// The burst starts 0.8 s after entry and lasts 1.3 s. isAttack turns false 2.95 s after entry,
    /// which other code can poll to see that the attack has finished.
    /// </summary>
    private IEnumerator FireMiniGun()
    {
        yield return new WaitForSeconds(0.1f);
        parent.dataBinding.FireMiniGun = true;
        yield return new WaitForSeconds(0.7f);
        parent.weaponEnemyNormal.Shooting(posToFire);
        yield return new WaitForSeconds(1.3f);
        parent.weaponEnemyNormal.StopShooting();
        yield return new WaitForSeconds(0.85f);
        isAttack = false;
    }

    /// <summary>
    /// Healing cuts the attack short. OnExit only stops the weapon and the coroutine, so calling it
    /// on every frame of healing repeats the same resets.
    /// </summary>
    public override void OnUpdate()
    {
        if (parent.healingState.isHealing)
        {
            OnExit();
        }
    }

    public override void OnExit()
    {
        parent.aim.solver.IKPositionWeight = 0f;
        parent.weaponEnemyNormal.StopShooting();
        parent.dataBinding.FireMiniGun = false;
        if (fireRoutine != null) { parent.StopCoroutine(fireRoutine); fireRoutine = null; }
    }

    /// <summary>
    /// Same choice as the rocket state, except that the fallback aims at the target's exact
    /// position with no height offset. Both cover tests use the boss's own position against the
    /// 0.5-unit threshold.
    /// </summary>
    public void GetFireTarget()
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
            posToFire = pPos;
        }

        Vector3 _direction = (posToFire - parent.trans.position);
        Quaternion _lookRotation = Quaternion.LookRotation(_direction, Vector3.up);
        _lookRotation.x = 0;
        _lookRotation.z = 0;
        parent.trans.rotation = _lookRotation;
    }
}
