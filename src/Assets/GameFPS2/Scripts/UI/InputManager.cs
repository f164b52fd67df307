using System;
using UnityEngine;
using UnityEngine.EventSystems;

/// <summary>The battle's touch controls: a drag on the look pad turns the view, the HUD buttons call the static methods.</summary>
public class InputManager : SingletonMono<InputManager>, IDragHandler
{
	public static bool isLockControl;

	public static Vector3 deltaMouse;

	public static float crosshairCurentDrop;

	public event Action<bool> OnFireEvent;

	public event Action OnReloadEvent;

	public event Action OnZoomEvent;

	public event Action OnChangeGunEvent;

	public event Action OnToggleCoverEvent;

	public event Action<bool> OnChangePlayerCoverEvent;

	[SerializeField]
	private float sensitivity = 0.5f;

	private Vector2 dragDelta;

	protected override void Awake()
	{
		base.Awake();
		if (PlayerPrefs.HasKey("Sensitivity"))
		{
			sensitivity = PlayerPrefs.GetFloat("Sensitivity");
		}
	}

	public void SettingSensitive(float value)
	{
		sensitivity = value;
	}

	private void Update()
	{
		deltaMouse = isLockControl ? Vector3.zero : (Vector3)(dragDelta * sensitivity);
		dragDelta = Vector2.zero;
	}

	public void OnDrag(PointerEventData eventData)
	{
		dragDelta += eventData.delta;
	}

	public static void OnFire(bool isFire)
	{
		if (isLockControl) return;
		instance.OnFireEvent?.Invoke(isFire);
	}

	public static void OnReload()
	{
		if (isLockControl) return;
		instance.OnReloadEvent?.Invoke();
	}

	public static void OnZoom()
	{
		if (isLockControl) return;
		instance.OnZoomEvent?.Invoke();
	}

	public static void OnChangeGun()
	{
		if (isLockControl) return;
		instance.OnChangeGunEvent?.Invoke();
	}

	public static void OnToggleCover()
	{
		if (isLockControl) return;
		instance.OnToggleCoverEvent?.Invoke();
	}

	public static void OnChangePlayerCover(bool isRightSide)
	{
		if (isLockControl) return;
		instance.OnChangePlayerCoverEvent?.Invoke(isRightSide);
	}
}
