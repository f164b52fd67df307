/*
 * Runs the boss's minigun burst. On entry it picks and faces a target point, halts spline movement
 * and sets the move value to 0. A coroutine then raises the minigun animation flag and fires the
 * normal weapon for 1.3 seconds. It ends by calling OnExit itself, about 2.95 seconds after entry.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

[System.Serializable]
public class BossMachineNormalFireState : FSMState
{
    public BossMachineNormalControl parent;
    public bool isAttack = false;
    public Vector3 posToFire;
    private Coroutine fireMiniGunRoutine;

    public override void OnEnter()
    {
        parent.bossMachineAudioSource.Stop();
        if (parent.isAlive)
        {
            GetTargetFire();
        }

        isAttack = true;
        parent.splineMovement.Pause(Mathf.Infinity);

        parent.dataBinding.Move = 0;
        // Restarting the coroutine drops any unfinished burst left over from an earlier entry.
        if (fireMiniGunRoutine != null) parent.StopCoroutine(fireMiniGunRoutine);
        fireMiniGunRoutine = parent.StartCoroutine(FireMiniGun());
    }

    IEnumerator FireMiniGun()
    {
        yield return new WaitForSeconds(0.1f);
        parent.dataBinding.FireMiniGun = true;
        // Shooting starts 0.8 s after entry and stops at 2.1 s. The last 0.85 s passes before
        // OnExit clears isAttack.
        yield return new WaitForSeconds(0.7f);
        parent.weaponEnemyNormal.Shooting(posToFire);
        yield return new WaitForSeconds(1.3f);
        parent.weaponEnemyNormal.StopShooting();
        yield return new WaitForSeconds(0.85f);

        OnExit();
    }

    public override void OnExit()
    {
        isAttack = false;
        parent.aim.solver.IKPositionWeight = 0.5f;
        parent.weaponEnemyRPG.StopShooting();
        if (fireMiniGunRoutine != null) parent.StopCoroutine(fireMiniGunRoutine);
        // Clearing the handle keeps a later OnEnter from trying to stop a coroutine that has
        // already finished.
        fireMiniGunRoutine = null;
    }

    public void GetTargetFire()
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
            // This fallback has no height offset, unlike the RPG state. The order is the next
            // cover within 0.5 units, then the current cover, then the target.
            posToFire = targetPos;
        }
        Vector3 dir = posToFire - parent.trans.position;
        Quaternion lookRot = Quaternion.LookRotation(dir, Vector3.up);
        lookRot.x = 0;
        lookRot.z = 0;
        parent.trans.rotation = lookRot;
    }
}
