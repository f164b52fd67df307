/*
 * Dead state for the boss: on entry it halts movement, sound, both weapons and all coroutines on
 * the boss, plays the death animation and sound, then calls OnDead after a fixed 4.667-second
 * wait.
 */
using UnityEngine;
using System.Collections;

[System.Serializable]
public class BossMachineNormalDeadState : FSMState
{
	public BossMachineNormalControl parent;
	
	public override void OnEnter()
	{
		parent.bossMachineAudioSource.Stop();
		parent.splineMovement.Pause(float.PositiveInfinity);
		parent.dataBinding.Move = 0;
        parent.weaponEnemyNormal.StopShooting();
        parent.weaponEnemyRPG.StopShooting();
		parent.dataBinding.Dead = true;
		parent.PlayDeadSFX();
		parent.StopAllCoroutines();
		parent.StopCoroutine(WaitDead());
		parent.StartCoroutine(WaitDead());
	}

	IEnumerator WaitDead()
	{
		yield return new WaitForSeconds(4.667f);
		parent.OnDead(0f);
	}
}
