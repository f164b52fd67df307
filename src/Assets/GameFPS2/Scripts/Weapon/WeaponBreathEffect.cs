/*
 * Moves the weapon and camera in a small breathing sway in FixedUpdate. While the current weapon
 * is zoomed, the sway goes to ThirdPersonCamera.localBreath; otherwise it goes to this transform's
 * rotation. Awake reads the PlayerControl singleton, which must already exist.
 */
using UnityEngine;

public class WeaponBreathEffect : MonoBehaviour
{
	[Range(0f, 2f)]
	public float breathSpeed = 1f;

	public bool breathEffect = true;

	private float breathAngle;

	public Transform weaponBreathEffect;

	private ThirdPersonCamera thirdPersonCamera;

	private WeaponControl weaponControl;

	private void Awake()
	{
		thirdPersonCamera = SingletonMono<PlayerControl>.instance.thirdCameraControl;
		weaponControl = SingletonMono<PlayerControl>.instance.weaponControl;
		weaponBreathEffect = base.transform;
	}

	private void FixedUpdate()
	{
		breathAngle += Time.deltaTime * breathSpeed;
		// Wraps the phase at 2π.
		if (breathAngle > 6.2831855f)
		{
			breathAngle = 0f;
		}
		if (breathEffect)
		{
			if (weaponControl.currentWeapon.isZoom)
			{
				// The zoom offset peaks at 0.05 sideways (sin·cos tops out at 0.5) and 0.1
				// vertically, while the weapon eases back to no rotation.
				thirdPersonCamera.localBreath = new Vector3(Mathf.Sin(breathAngle) * Mathf.Cos(breathAngle) * 0.1f, Mathf.Sin(breathAngle) * 0.1f, 0f);
				weaponBreathEffect.localRotation = Quaternion.Lerp(weaponBreathEffect.localRotation, Quaternion.identity, Time.deltaTime * 10f);
			}
			else
			{
				thirdPersonCamera.localBreath = Vector3.zero;
				// Unzoomed, the weapon turns at most 0.5 degrees on each axis.
				weaponBreathEffect.localRotation = Quaternion.Lerp(weaponBreathEffect.localRotation, Quaternion.Euler(new Vector3(Mathf.Sin(breathAngle) * Mathf.Cos(breathAngle), Mathf.Sin(breathAngle) / 2f, 0f)), Time.deltaTime * 10f * breathSpeed);
			}
		}
		else
		{
			thirdPersonCamera.localBreath = Vector3.zero;
			weaponBreathEffect.localRotation = Quaternion.Lerp(weaponBreathEffect.localRotation, Quaternion.identity, Time.deltaTime * 10f);
		}
	}
}
