/*
 * Runs the boss's rocket attack as a timed sequence. On entry it picks and faces a target point,
 * halts spline movement and drops the aim IK weight. A coroutine on the parent then warns the
 * player, plays the fire animation and fires the RPG weapon at the stored point. OnExit restores
 * the aim weight to 0.5 and stops both the weapon and the coroutine, so leaving early cuts the
 * sequence short.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

[System.Serializable]
public class BossMachineNormalFireRPGState : FSMState
{
    public BossMachineNormalControl parent;
    /// <summary>
    /// Set on entry, and cleared when the coroutine finishes or when OnExit runs.
    /// </summary>
    public bool isAttack = false;
    public Vector3 posToFire;
    private Coroutine fireRoutine;

    public override void OnEnter()
    {
        parent.bossMachineAudioSource.Stop();
        if (parent.isAlive)
        {
            GetFireTarget();
        }

        isAttack = true;
        parent.splineMovement.Pause(Mathf.Infinity);
        parent.aim.solver.IKPositionWeight = 0f;
        // Stopping any earlier run first keeps two sequences from driving the same weapon.
        if (fireRoutine != null) parent.StopCoroutine(fireRoutine);
        fireRoutine = parent.StartCoroutine(FireRPG());
    }

    IEnumerator FireRPG()
    {
        SingletonMono<UIIngame>.instance.WarningSniper();
        yield return new WaitForSeconds(0.5f);
        parent.dataBinding.Move = 0;
        parent.splineMovement.Pause(Mathf.Infinity);
        yield return new WaitForSeconds(0.5f);
        parent.PlayFireRPG();
        parent.dataBinding.FireRPG = true;
        // Timeline from entry: warning at 0 s, fire animation at 1.0 s, shot at 1.2 s, stop at
        // about 1.343 s, and isAttack cleared at about 2.343 s.
        yield return new WaitForSeconds(0.2f);
        parent.weaponEnemyRPG.Shooting(posToFire);
         yield return new WaitForSeconds(0.1333f + 0.01f);
        parent.weaponEnemyRPG.StopShooting();
        yield return new WaitForSeconds(1); 

        isAttack = false;
    }

    public override void OnExit()
    {
        parent.aim.solver.IKPositionWeight = 0.5f;
        parent.weaponEnemyRPG.StopShooting();
        if (fireRoutine != null) parent.StopCoroutine(fireRoutine);
        isAttack = false;
    }

    public void GetFireTarget()
    {
        Vector3 playerPostion = SingletonMono<PlayerControl>.instance.characterMotor.GetCurrentCoverPosition().position;
        Vector3 playerPostionNext = SingletonMono<PlayerControl>.instance.characterMotor.GetNextCoverPosition().position;
        Vector3 targetPos = parent.target.position;
        float distancePlayerNext = Mathf.Abs((playerPostionNext - parent.trans.position).magnitude);
        float distancePlayer = Mathf.Abs((playerPostion - parent.trans.position).magnitude);
        if (distancePlayerNext <= 0.5f)
        {
            posToFire = playerPostionNext;
        }
        else if (distancePlayer <= 0.5f)
        {
            posToFire = playerPostion;
        }
        else
        {
            // The next cover is checked first, then the current cover, and either is used only
            // when it lies within 0.5 units of the boss. Otherwise the boss aims at parent.target
            // raised by 0.1.
            posToFire = new Vector3(targetPos.x, targetPos.y + 0.1f, targetPos.z);
        }
        Vector3 dir = posToFire - parent.trans.position;
        Quaternion lookRot = Quaternion.LookRotation(dir, Vector3.up);
        // Zeroing x and z leaves only the y and w parts, a turn about the vertical axis, so the
        // boss yaws toward the point without tilting.
        lookRot.x = 0;
        lookRot.z = 0;
        parent.trans.rotation = lookRot;
    }
}
