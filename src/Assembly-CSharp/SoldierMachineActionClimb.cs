/*
 * Starts a climb: fires the climb trigger, tweens the soldier 0.55 up and 0.68 back along z over
 * one second, and makes the transform follow the animator's root motion. After a fixed 2.733
 * seconds it calls back.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using DG.Tweening;
using UnityEngine;

public class SoldierMachineActionClimbData : SoldierActionData
{
	public SoldierMachineControl parent;
}

public class SoldierMachineActionClimb : SoldierActionBase
{
	private SoldierMachineActionClimbData data;

	private Tweener tween;

	public override void DoAction(SoldierActionData dataInput, Action<object> callback)
	{
		data = (SoldierMachineActionClimbData)dataInput;
		// On each animator move, the root position is copied to the transform and then to the
		// agent, so the two stay aligned.
		data.parent.OnAnimatorMoveDelegate += CurrentSoldier_OnAnimatorMoveDelegate;
		data.parent.dataBiding.Is_Climb = true;
		data.parent.trans.DOMove(new Vector3(data.parent.trans.position.x, data.parent.trans.position.y + 0.55f, data.parent.trans.position.z - 0.68f), 1f);
		// Stopping the timer first means a repeated DoAction restarts it instead of running two
		// callbacks.
		StopCoroutine("FinishAction");
		StartCoroutine("FinishAction", callback);
		base.DoAction(dataInput, callback);
	}

	private void CurrentSoldier_OnAnimatorMoveDelegate()
	{
		Vector3 rootPosition = data.parent.dataBiding.anim.rootPosition;
		data.parent.trans.position = rootPosition;
		data.parent.m_Agent.nextPosition = data.parent.trans.position;
	}

	private IEnumerator FinishAction(Action<object> callback)
	{
		yield return new WaitForSeconds(2.733f);
		if (callback != null)
		{
			callback(null);
		}
	}
}
