/*
 * Handles the shield boss's death. On entry it drops the shield, sets the animator's dead flag,
 * halts both weapons, plays the death sound and stops every coroutine on the boss. It then waits a
 * fixed time and calls OnDead.
 */
using System.Collections;
using UnityEngine;

[System.Serializable]
public class BossMachineShieldDeadState : FSMState
{
    public BossMachineShieldControl parent;

    public override void OnEnter()
    {
        parent.Shield = false;
        parent.dataBinding.Dead = true;
        parent.weaponEnemyNormal.StopShooting();
        parent.weaponEnemyRPG.StopShooting();
        parent.weaponEnemyNormal.StopAllCoroutines();
        parent.PlayDeadSFX();
        // Runs before StartCoroutine so that the death wait is not stopped along with the other
        // routines.
        parent.StopAllCoroutines();
        parent.StartCoroutine(WaitDead());
    }

    private IEnumerator WaitDead()
    {
        yield return new WaitForSeconds(4.667f);
        parent.OnDead(0f);
    }
}
