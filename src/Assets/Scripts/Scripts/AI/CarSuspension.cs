/*
 * Poses visible suspension parts from each WheelCollider. Start runs SetHidenValues, which records
 * rest data: arm rotations, arm-to-hub lengths, and spring and drive-unit lengths. When a bottom
 * shock absorber's parent differs from the top's, it also leaves a marker at the bottom's old spot
 * and reparents the bottom under the top's parent. SetTransform runs in LateUpdate, places wheel
 * and hub from the collider pose, then aims and stretches arms, tie rod, drive unit, shock
 * absorber and spring against that rest data. SetDefaultState undoes the reparenting.
 */
using UnityEngine;

public class CarSuspension : MonoBehaviour {
	[SerializeField] [Header("Car Suspension")] [Space(10)]
	private Suspension[] wheels;

	void Start () {
		SetHidenValues();
	}

	void LateUpdate () {
		SetTransform();
	}

	/// <summary>
	/// Must run before SetTransform, whose stretch ratios divide by the lengths stored here.
	/// </summary>
	public void SetHidenValues () {
		foreach(Suspension w in wheels)
		{
			if(w.wheel != null && w.arms.Length > 0)
			{
				foreach(Suspension.Arm arm in w.arms)
				{
					if (arm.arm == null) continue;
					arm.rotateDefault = arm.arm.localEulerAngles;
					arm.distanceToHubDefault = Vector3.Distance(arm.arm.position, w.wheel.position + arm.offsetLookAtPosition);
				}
			}
			if(w.wheel != null && w.spring.loockAt != null && w.spring.transform)
			{
				w.spring.LoockAtDistance = Vector3.Distance(w.spring.transform.position, w.spring.loockAt.position);
			}
			if(w.wheel != null && w.driveUnit != null)
			{
				w.driveUnitDistanceToHubDefault = Vector3.Distance(w.driveUnit.position, w.wheel.position);
			}

			// The marker keeps the bottom's rest spot in its old parent's space. Sharing the top's
			// parent lets SetTransform aim both ends using local positions in one space.
			if (w.shockAbsorberTop != null && w.shockAbsorberBottom.transform != null && w.wheel != null && w.shockAbsorberBottom.transform.parent != w.shockAbsorberTop.parent)
			{
				w.shockAbsorberBottom.defaultPositionGO = new GameObject("positionShockAbsorberBottom");
				w.shockAbsorberBottom.defaultPositionGO.transform.SetParent(w.shockAbsorberBottom.transform.parent);
				w.shockAbsorberBottom.defaultPositionGO.transform.localPosition = w.shockAbsorberBottom.transform.localPosition;
				w.shockAbsorberBottom.transform.SetParent(w.shockAbsorberTop.parent);
			}
		}
	}
	
	public void SetDefaultState ()
	{
		foreach(Suspension w in wheels)
		{
			if (w.shockAbsorberBottom.defaultPositionGO != null)
			{
				w.shockAbsorberBottom.transform.SetParent(w.shockAbsorberBottom.defaultPositionGO.transform.parent);
				Destroy(w.shockAbsorberBottom.defaultPositionGO);
			}
		}
	}

	public void SetTransform ()
	{
		Vector3 position;
		Quaternion quaternion;
		foreach(Suspension w in wheels)
		{
			if (w.wheelCollider == null) continue;
			w.wheelCollider.GetWorldPose(out position, out quaternion);
			if(w.wheel != null)
			{
				w.wheel.position = position;
				w.wheel.localPosition -= w.wheelCollider.center;
				w.wheel.rotation = quaternion;
			}
			if (w.hub != null)
			{
				w.hub.position = w.wheel.position;
				// The hub only yaws about its local up by steerAngle; the wheel rotation also
				// carries the spin.
				w.hub.localRotation = Quaternion.AngleAxis(w.wheelCollider.steerAngle, Vector3.up);
			}
			for (int i = 0; i < w.arms.Length; i++)
			{
				if (w.arms[i].arm == null) continue;
				w.arms[i].arm.LookAt (w.hub.TransformPoint(w.arms[i].offsetLookAtPosition));
				// Only the pitch from LookAt is kept; y and z go back to their rest values, so the
				// arm swings in one plane.
				w.arms[i].arm.localRotation  = Quaternion.Euler (w.arms[i].arm.localEulerAngles.x, w.arms[i].rotateDefault.y, w.arms[i].rotateDefault.z);
				// The first arm, when offsetWheelInArmPoint is set, places the wheel instead of
				// stretching. The wheel goes to that point minus the hub-space offset, so an
				// offset of (0,0,0.2) at unit hub scale puts it 0.2 back along hub z.
				if(i == 0 && w.offsetWheelInArmPoint != null && w.hub != null)
				{
					Vector3 hubOffsetDefaultToCurr = w.hub.position - w.hub.TransformPoint(w.arms[i].offsetLookAtPosition);
					Vector3 pos = w.offsetWheelInArmPoint.position + hubOffsetDefaultToCurr;
					w.wheel.position = pos;
					w.hub.position = w.wheel.position;
				}
				else
				{
					// Stretch along z is current length over rest length: 1.2 against a rest of
					// 1.0 gives a z scale of 1.2.
					float coefficient = Vector3.Distance (w.arms[i].arm.position, w.hub.TransformPoint(w.arms[i].offsetLookAtPosition)) / w.arms [i].distanceToHubDefault;
					w.arms[i].arm.localScale = new Vector3(1f, 1f, coefficient);
				}
			}
			if(w.tieRod != null && w.tieRodLookAt != null)
				w.tieRod.LookAt (w.tieRodLookAt);
			if(w.driveUnit != null)
			{
				// The spin angle grows by half the rpm on each call, so 100 rpm adds 50 degrees;
				// the sign is flipped for units at positive local x.
				w.prm += w.wheelCollider.rpm * (w.driveUnit.localPosition.x > 0 ? -1 : 1) * 0.5f;
				if (w.prm > 360)
					w.prm -= 360;
				w.driveUnit.LookAt (w.hub);
				w.driveUnit.Rotate (Vector3.forward, w.prm);
				w.driveUnit.localScale = new Vector3(1f, 1f, Vector3.Distance(w.driveUnit.position, w.wheel.position) / w.driveUnitDistanceToHubDefault);
			}
			if (w.shockAbsorberBottom.transform != null && w.shockAbsorberTop != null)
			{
				// With a marker, the bottom follows it as the old parent moves. Without one, it
				// sits at the wheel centre plus offsetFromTheCenterWheel, added in its parent's
				// local axes.
				if (w.shockAbsorberBottom.defaultPositionGO != null)
				{
					w.shockAbsorberBottom.transform.position = w.shockAbsorberBottom.defaultPositionGO.transform.position;
				}
				else
				{
					w.shockAbsorberBottom.transform.position = w.wheel.position;
					w.shockAbsorberBottom.transform.localPosition += w.shockAbsorberBottom.offsetFromTheCenterWheel;
				}
						
				// Local positions are comparable here because both ends share one parent. Each end
				// then looks at the other, with Vector3.forward as the up hint.
				Vector3 direction = w.shockAbsorberTop.transform.localPosition - w.shockAbsorberBottom.transform.localPosition;
				Quaternion rotation = Quaternion.LookRotation(direction, Vector3.forward);    
				w.shockAbsorberBottom.transform.localRotation = rotation;
				direction = w.shockAbsorberBottom.transform.localPosition - w.shockAbsorberTop.transform.localPosition;
				rotation = Quaternion.LookRotation(direction, Vector3.forward);    
				w.shockAbsorberTop.transform.localRotation = rotation;
			}
			if(w.spring.transform != null && w.spring.loockAt != null)
			{
				float targetDistance = Vector3.Distance(w.spring.transform.position, w.spring.loockAt.position);
				// Spring z scale is ScaleSpring times current length over rest length: 2 with the
				// gap shrunk from 0.5 to 0.4 gives 1.6.
				float scaleOfDefaultPrefab = w.spring.ScaleSpring * (targetDistance / w.spring.LoockAtDistance);
				w.spring.transform.localScale = new Vector3(1f, 1f, scaleOfDefaultPrefab);
			}
		}
	}
	
	[System.Serializable]
	public class Suspension
	{
		[Header("Suspension detals")]
		public WheelCollider wheelCollider;
		public Transform wheel;
		public Transform offsetWheelInArmPoint;
		public Transform hub;
		public ShockAbsorberBottom shockAbsorberBottom;
		public Transform shockAbsorberTop;
		public Spring spring;
		public Transform tieRod;
		public Transform tieRodLookAt;
		public Transform driveUnit;
		[HideInInspector] public float driveUnitDistanceToHubDefault;
		[HideInInspector] public float prm;
		public Arm[] arms;
		
		[System.Serializable]
		public class Arm
		{
			public Transform arm;
			public Vector3 offsetLookAtPosition;
			[HideInInspector] public Vector3 rotateDefault;
			[HideInInspector] public float distanceToHubDefault;
		}

		[System.Serializable]
		public class ShockAbsorberBottom
		{
			public Transform transform;
			public Vector3 offsetFromTheCenterWheel;
			[HideInInspector] public GameObject defaultPositionGO;
		}

		[System.Serializable]
		public class Spring
		{
			public Transform transform;
			public Transform loockAt;
			public float ScaleSpring;
			[HideInInspector] public float LoockAtDistance;
		}
	}
}
