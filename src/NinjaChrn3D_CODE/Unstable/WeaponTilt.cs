/*
 * Sways the weapon's local rotation toward a tilt made from this frame's mouse delta and the
 * character's sideways movement, or back to rest when both are still. Zoom toggles and weapon
 * changes set the tilt strength, through events subscribed in Awake and removed in OnDestroy.
 */
using UnityEngine;
 
public class WeaponTilt : MonoBehaviour {
	/// <summary>
	/// Scales the per-frame Slerp fraction; for example, at 60 fps a value of 4 moves about 0.067
	/// of the way each frame.
	/// </summary>
	public float smooth = 4;
	/// <summary>
	/// Starts at 5, but zooming sets 0.01 or 1.5 and a weapon change sets 1.5, so 5 is never set
	/// again.
	/// </summary>
	public float angle = 5;
	/// <summary>
	/// Caps mouse tilt at this many degrees; movement roll is capped at 1.5 times this value.
	/// </summary>
	public float maxTiltAngle = 15;
	
	bool isZoom = false;
	
	Transform trans;
	
	CharacterMotor characterMotor;
 
	/// <summary>
	/// InputManager.instance must exist before this Awake, and a CharacterMotor must sit on this
	/// object or a parent.
	/// </summary>
	void Awake(){
		trans = transform;
		characterMotor = gameObject.GetComponentInParent<CharacterMotor>();
		
		InputManager.instance.OnZoomEvent += OnZoom;
		InputManager.instance.OnChangeGunEvent += OnChangeWeapon;
	}
 
	/// <summary>
	/// Flips between zoomed and unzoomed, so each zoom event switches the state.
	/// </summary>
	void OnZoom(){
		isZoom = !isZoom;
		if(isZoom)
		{
			angle = 0.01f;
		}
		else{
			angle = 1.5f;
		}
	}
	
	/// <summary>
	/// A weapon change always clears zoom, so the next zoom event zooms in.
	/// </summary>
	void OnChangeWeapon(){
		isZoom = false;
		angle = 1.5f;
	}
	
	void Update () {
		// Tilt is applied while the mouse moves on either axis or the character moves; for
		// example, deltaMouse.x of 2 with angle 1.5 gives -3 degrees, while 20 gives -30, which is
		// clamped to -15.
		if ( InputManager.deltaMouse.x != 0 || InputManager.deltaMouse.y != 0 || characterMotor.moveDirSpeed.magnitude > 0)
		{
			float horizontal = Mathf.Clamp(InputManager.deltaMouse.x * -angle, -maxTiltAngle, maxTiltAngle);
			float vertical = Mathf.Clamp(InputManager.deltaMouse.y * angle, -maxTiltAngle, maxTiltAngle);
			
			float horizontalMove = Mathf.Clamp(characterMotor.moveDirSpeed.x * -angle, -maxTiltAngle * 1.5f, maxTiltAngle * 1.5f);

			// Pitch comes from vertical mouse motion, yaw from horizontal mouse motion and roll
			// from sideways movement.
			Quaternion target = Quaternion.Euler (
			 vertical,
			 horizontal,
			 horizontalMove
         );		
					
			// Dampen towards the target rotation
			trans.localRotation = Quaternion.Slerp(trans.localRotation, target, Time.deltaTime * smooth);
		}
		else
		{
			// With no input, the rotation eases back to rest at the same rate.
			trans.localRotation = Quaternion.Slerp(trans.localRotation, Quaternion.identity, Time.deltaTime * smooth);
		}
	}
	
	/// <summary>
	/// Unsubscribes so that InputManager no longer calls handlers on a destroyed object.
	/// </summary>
	void OnDestroy(){
		InputManager.instance.OnZoomEvent -= OnZoom;
		InputManager.instance.OnChangeGunEvent -= OnChangeWeapon;
	}
}
