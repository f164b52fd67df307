/*
 * States for the drone's FSM, each given its DroneControl in DroneControl.Setup. The attack state
 * starts a burst, turns aim IK fully on and copies isAttacking into the Fire trigger each frame;
 * if the drone dies it stops the gun. The dead state turns IK off, shows the explosion and calls
 * OnDead. The move and start-move states turn IK off; start-move also turns the drone toward the
 * waypoint passed as userData.
 */
using System;
using DG.Tweening;
using RootMotion.FinalIK;
using UnityEngine;

[Serializable]
public class DroneAttackState : FSMState
{
	public DroneControl parent;

	private Quaternion rotateDirection;

	public override void OnEnter()
	{
		parent.droneWeapon.Shooting();
		parent.aimIK.solver.IKPositionWeight = 1f;
	}

	public override void OnUpdate()
	{
		if (parent.isAlive)
		{
			parent.dataBinding.Fire = parent.droneWeapon.isAttacking;
		}
		else
		{
			parent.droneWeapon.StopShooting();
		}
	}
}

[Serializable]
public class DroneDeadState : FSMState
{
	[NonSerialized]
	public DroneControl parent;

	public override void OnEnter()
	{
		parent.aimIK.solver.IKPositionWeight = 0f;
		parent.CreateExplosion();
		parent.OnDead(1f);
	}
}

[Serializable]
public class DroneMoveState : FSMState
{
	public DroneControl parent;

	public override void OnEnter()
	{
		parent.aimIK.solver.IKPositionWeight = 0f;
	}
}

[Serializable]
public class DroneNormalState : FSMState
{
	[NonSerialized]
	public DroneControl parent;

	public override void OnEnter()
	{
	}
}

[Serializable]
public class DroneStartMoveState : FSMState
{
	public DroneControl parent;

	private Vector3 rotateDirection;

	private Transform nextPoint;

	private Transform transformDrone;

	public override void OnEnter(object userData)
	{
		parent.aimIK.solver.IKPositionWeight = 0f;
		transformDrone = parent.trans;
		nextPoint = (Transform)userData;
	}

	public override void OnUpdate()
	{
		if (nextPoint != null)
		{
			Vector3 normalized = (nextPoint.position - transformDrone.position).normalized;
			// Slerp clamps its factor to 1, so at frame times above 0.01 s (e.g. 60 fps gives
			// 1.67) the drone snaps to face the waypoint.
			Vector3 vector = Vector3.Slerp(transformDrone.forward, normalized, Time.deltaTime * 100f);
			transformDrone.forward = vector;
		}
	}
}
