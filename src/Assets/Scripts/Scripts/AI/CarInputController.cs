/*
 * Steers a car along the waypoints of a path, with throttle taken from the Vertical input axis.
 * Update moves to the next waypoint once the car is within 1.5 units of the current one. Past the
 * last waypoint it keeps that index and sets brake to 1. Each FixedUpdate computes steering and
 * throttle, then applies motor, steer and brake torque to every wheel that has a collider.
 */
using UnityEngine;

[RequireComponent(typeof(Rigidbody))]
public class CarInputController : MonoBehaviour
{

	[SerializeField] [Header("Car Parameters")]
	private float maxSpeed;
	[SerializeField] private float powerEngine;
	[SerializeField] private float brakePower;
	[SerializeField] private Transform COM;
	[SerializeField] private Wheels[] wheels;

	[SerializeField] [Header("Car other")] [Space(10)]
	private Transform rulWheel;
	[SerializeField] private float rulWheelAngle;
	[SerializeField] private Transform fanRadiator;
	[SerializeField] private float fanRadiatorSpeed;
		
	private Rigidbody rb;
	private AudioSource engineInWork;
	private float velocity_x;
	private float velocity_y;
	private float brake;
	private int indexNode;
	public SWS.PathManager path;
	private Vector3 posTarget;

	void Start()
	{
		posTarget = path.waypoints[0].position;
		rb = GetComponent<Rigidbody>();
		engineInWork = GetComponent<AudioSource>();
		rb.centerOfMass = COM.localPosition;
	}

	void Update()
	{
		float targetDistance = Vector3.Distance(transform.position, path.GetWaypoint(indexNode).position);
		if (targetDistance <= 1.5f)
		{
			indexNode++;
			if (indexNode >= path.waypoints.Length)
			{
				brake = 1f;
				indexNode = path.waypoints.Length - 1;
			}
		}
	}
	#region Control
		
	void CalculatorSpeedAndSteering()
	{
		Debug.LogError(Input.GetAxis("Jump"));
		float r = transform.localEulerAngles.x;
		// Power rises with pitch: an x angle of 10 gives 100 + 10 × 0.8 = 108. localEulerAngles
		// runs 0 to 360, so a small tilt the other way reads near 360 and gives about 388.
		powerEngine = 100f + r * 0.8f;
		Vector3 relativePosition = transform.InverseTransformPoint(path.GetWaypoint(indexNode).position);
		// Steer is the sideways offset over the distance, in -1 to 1. A waypoint 3 units right and
		// 4 ahead gives 0.6, which then scales each wheel's angleTurningWheel.
		float newSteer = (relativePosition.x / relativePosition.magnitude);
		velocity_x = newSteer;
		velocity_y = Input.GetAxis("Vertical");
	}

	#endregion

	void FixedUpdate()
	{
		CalculatorSpeedAndSteering();

		#region Other
		
		if(fanRadiator != null)
			fanRadiator.Rotate (Vector3.forward, fanRadiatorSpeed);
		if(rulWheel != null)
			rulWheel.localEulerAngles = new Vector3(rulWheel.localEulerAngles.x, rulWheel.localEulerAngles.y, velocity_x * -rulWheelAngle);
		
		#endregion

		foreach (Wheels w in wheels)
		{
			if (w.wheelCollider == null) continue;
			if (rb.velocity.magnitude > maxSpeed) {
				w.wheelPower = 0f;
			}
			else {
				// percentMotorPower is scaled by 0.1, so 50 with powerEngine 108 gives 540 before
				// the throttle multiplies it; above maxSpeed a wheel gets 0 instead.
				w.wheelPower = powerEngine * (w.percentMotorPower * 0.1f);}

			w.wheelCollider.motorTorque = velocity_y * w.wheelPower;
			w.wheelCollider.steerAngle = velocity_x * w.angleTurningWheel;
			w.wheelCollider.brakeTorque = brake * brakePower;

			if(engineInWork != null)
			{
				float velocity = rb.velocity.magnitude;
				engineInWork.pitch = 1f + (velocity * 0.03f);
			}
		}
	} 

	[System.Serializable]
	public class Wheels
	{
		[Header("Parametrs Wheel")] [Space(20)]
		public WheelCollider wheelCollider;
		public float angleTurningWheel;
		[Range(0, 100)]
		public float percentMotorPower;
		[HideInInspector]public float wheelPower;
	}
}
