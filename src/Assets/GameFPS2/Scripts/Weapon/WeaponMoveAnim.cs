/*
 * Drives procedural weapon sway each frame from the parent CharacterMotor's movement state.
 * Walking bobs this transform along a sine path. Running enables the legacy Animation, crossfades
 * the run clip and eases weaponRoot to runningPos and runningRot. Any other state eases this
 * transform back to its origin. isRunning runs in every state, and eases weaponRoot back whenever
 * the character is not running.
 */
using UnityEngine;

public class WeaponMoveAnim : MonoBehaviour
{
	private Transform trans;

	public string runAnimationName = "SwayAnimation";

	public float animSpeed = 10f;

	public float speed = 10f;

	public float animScale = 10f;

	public Transform weaponRoot;

	public Vector3 runningPos;

	public Vector3 runningRot;

	private float xVelocity;

	private float yVelocity;

	private float angle;

	private CharacterMotor characterMotor;

	private Animation anim;

	private void Awake()
	{
		anim = base.gameObject.GetComponent<Animation>();
		// The Animation starts disabled; only the run state enables it.
		anim.enabled = false;
		trans = base.transform;
		characterMotor = base.gameObject.GetComponentInParent<CharacterMotor>();
	}

	private void Update()
	{
		MoveAnimations();
	}

	private void isWalking(float speed)
	{
		anim.Stop();
		anim.enabled = false;
		// The phase advances by the speed passed in and wraps at 2π.
		angle += Time.deltaTime * speed;
		if (angle > 6.2831855f)
		{
			angle = 0f;
		}
		// With animScale 10, the horizontal target peaks at 1/200 = 0.005 and the vertical at
		// 0.5/50 = 0.01. Both are smoothed over 0.125 s.
		float x = Mathf.SmoothDamp(trans.localPosition.x, Mathf.Sin(angle) / (animScale * 20f), ref xVelocity, 0.125f);
		float y = Mathf.SmoothDamp(trans.localPosition.y, Mathf.Sin(angle) * Mathf.Cos(angle) * -1f / (animScale * 5f), ref yVelocity, 0.125f);
		// Caps each frame's step at 100·dt.
		trans.localPosition = Vector3.MoveTowards(trans.localPosition, new Vector3(x, y, trans.localPosition.z), Time.deltaTime * 100f);
	}

	private void isRunning()
	{
		if (characterMotor.MovementState == CharacterMovementState.Moving_Run)
		{
			weaponRoot.localRotation = Quaternion.Lerp(weaponRoot.localRotation, Quaternion.Euler(runningRot), animSpeed * Time.deltaTime);
			weaponRoot.localPosition = Vector3.Lerp(weaponRoot.localPosition, runningPos, animSpeed * Time.deltaTime);
		}
		else
		{
			StopRunning();
		}
	}

	private void StopRunning()
	{
		anim.Stop();
		trans.localRotation = Quaternion.Lerp(trans.localRotation, Quaternion.identity, animSpeed * Time.deltaTime);
		trans.localPosition = Vector3.Lerp(trans.localPosition, Vector3.zero, animSpeed * Time.deltaTime);
		// While aiming, weaponRoot is instead eased home by isIdle.
		if (characterMotor.MovementState != CharacterMovementState.Aim)
		{
			ReturnToOrigin();
		}
	}

	private void isIdle()
	{
		trans.localRotation = Quaternion.Lerp(trans.localRotation, Quaternion.identity, animSpeed * Time.deltaTime);
		trans.localPosition = Vector3.Lerp(trans.localPosition, Vector3.zero, animSpeed * Time.deltaTime);
		if (characterMotor.MovementState == CharacterMovementState.Aim)
		{
			weaponRoot.localPosition = Vector3.Lerp(weaponRoot.localPosition, Vector3.zero, animSpeed * Time.deltaTime);
			weaponRoot.localRotation = Quaternion.Lerp(weaponRoot.localRotation, Quaternion.identity, animSpeed * Time.deltaTime);
		}
		// This condition holds for every angle, so each idle frame sets the phase to 0 or π at
		// random. Walking therefore resumes from a zero-sine point, swaying in either direction.
		if (angle != 0f || angle != 3.1415927f)
		{
			angle = ((Random.Range(0, 100) % 2 == 0) ? 0f : 3.1415927f);
		}
	}

	public void MoveAnimations()
	{
		if (characterMotor.MovementState == CharacterMovementState.Moving_Walk)
		{
			// Walk sway speed is move-direction magnitude × motor speed × this component's speed.
			isWalking(characterMotor.moveDirSpeed.magnitude * characterMotor.speed * speed);
			isRunning();
		}
		else if (characterMotor.MovementState == CharacterMovementState.Moving_Run)
		{
			if (!anim.enabled)
			{
				anim.enabled = true;
			}
			// The run clip restarts at normal speed; walking disables the Animation again.
			if (runAnimationName != null)
			{
				anim[runAnimationName].speed = 1f;
				anim.CrossFade(runAnimationName);
			}
			isRunning();
		}
		else
		{
			isIdle();
			isRunning();
		}
	}

	public void ReturnToOrigin()
	{
		weaponRoot.localPosition = Vector3.Lerp(weaponRoot.localPosition, Vector3.zero, animSpeed * Time.deltaTime);
		weaponRoot.localRotation = Quaternion.Lerp(weaponRoot.localRotation, Quaternion.identity, animSpeed * Time.deltaTime);
	}
}
