/*
 * Plays the boss's threat display. Movement stops and the Threaten flag is set. A 4.7 second
 * coroutine fires a threat shot toward directThreaten, then resumes the spline with move value -1,
 * clears isStart and calls OnCallEndPath.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

[System.Serializable]
public class BossMachineNormalThreatenState : FSMState
{
    public BossMachineNormalControl parent;

    private Coroutine threatenCoroutine;

    public override void OnEnter()
    {
        if (!parent.isAlive)
        {
            return;
        }

        parent.bossMachineAudioSource.Stop();
        parent.splineMovement.Pause(Mathf.Infinity);
        parent.dataBinding.Move = 0;
        parent.dataBinding.Threaten = true;
        if (threatenCoroutine != null)
        {
            parent.StopCoroutine(threatenCoroutine);
        }
        threatenCoroutine = parent.StartCoroutine(WaitFinishThreaten());

        // At the end of its path the boss turns to face its target for the display.
        if (parent.isFinishPath)
        {
            parent.trans.LookAt(parent.target);
        }
    }

    IEnumerator WaitFinishThreaten()
    {
        yield return new WaitForSeconds(2.6f);
        parent.weaponEnemyNormal.ShootThreaten(parent.directThreaten.position);
        // The threat shot starts 2.6 s after entry and lasts 0.9 s.
        yield return new WaitForSeconds(0.9f);
        parent.weaponEnemyNormal.StopShooting();
        yield return new WaitForSeconds(1.2f);

        parent.splineMovement.Resume();
        parent.dataBinding.Move = -1;
        parent.isStart = false;
        parent.OnCallEndPath();
    }

}
