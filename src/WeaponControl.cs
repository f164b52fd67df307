using System;
using System.Collections.Generic;
using UnityEngine;

/// <summary>The player's guns: built from the equipped slots; the one in hand runs each frame and takes the fire, reload, zoom and switch input.</summary>
public class WeaponControl : MonoBehaviour
{
	[Tooltip("Where the guns are held (the hands in front of the camera)")]
	public Transform weaponRoot;
	[HideInInspector]
	public WeaponAbstract currentWeapon;
	[HideInInspector]
	public Transform transDirection;
	public event Action<WeaponAbstract, WeaponAbstract> onChangeWeaponEvent;

	private List<WeaponAbstract> listWeapon = new List<WeaponAbstract>();
	private int indexWeapon;
	private bool isStartAction = true;

	public void Setup()
	{
		AddWeapon(SingletonMono<DataAPIManager>.instance.GetWeaponDataSlot1());
		AddWeapon(SingletonMono<DataAPIManager>.instance.GetWeaponDataSlot2());
		indexWeapon = 0;
		currentWeapon = listWeapon[indexWeapon];
		currentWeapon.gameObject.SetActive(true);
		InputManager.instance.OnFireEvent += OnFire;
		InputManager.instance.OnReloadEvent += OnReload;
		InputManager.instance.OnZoomEvent += OnZoom;
		InputManager.instance.OnChangeGunEvent += OnChangeGun;
		OnChangeWeaponEvent();
		SingletonMono<PlayerStateAnimControl>.instance.Setup();
	}

	private void AddWeapon(WeaponData weaponData)
	{
		if (weaponData == null)
		{
			return;
		}
		ConfigWeaponRecord configWeapon = ConfigManager.configWeapon.GetRecord(weaponData.id);
		GameObject weaponObject = Instantiate(Resources.Load(SingletonMono<GameManager>.instance.WeaponFolderName + "/" + configWeapon.prefabName, typeof(GameObject)), weaponRoot) as GameObject;
		WeaponAbstract weapon = weaponObject.GetComponent<WeaponAbstract>();
		weapon.StartWeapon(weaponData, configWeapon, this);
		weaponObject.SetActive(false);
		listWeapon.Add(weapon);
	}

	private void OnDestroy()
	{
		InputManager.instance.OnFireEvent -= OnFire;
		InputManager.instance.OnReloadEvent -= OnReload;
		InputManager.instance.OnZoomEvent -= OnZoom;
		InputManager.instance.OnChangeGunEvent -= OnChangeGun;
	}

	// Called when the player has walked into the first cover: from now on the gun in hand runs.
	public void EndStartAction()
	{
		isStartAction = false;
	}

	private void Update()
	{
		if (isStartAction)
		{
			return;
		}
		currentWeapon.OnUpdate();
		InputManager.crosshairCurentDrop = currentWeapon.crosshairCurentDrop;
	}

	private void OnFire(bool isFire)
	{
		SingletonMono<PlayerStateAnimControl>.instance.OnFire(isFire, () =>
		{
			if (isFire)
			{
				currentWeapon.FireDown();
			}
			else
			{
				currentWeapon.FireUp();
			}
		});
	}

	private void OnReload()
	{
		currentWeapon.ReloadFromUI();
	}

	private void OnZoom()
	{
		SingletonMono<PlayerStateAnimControl>.instance.OnZoom();
	}

	private void OnChangeGun()
	{
		if (listWeapon.Count < 2)
		{
			return;
		}
		currentWeapon.FireUp();
		currentWeapon.OnZoom(false);
		currentWeapon.reloading = false;
		currentWeapon.gameObject.SetActive(false);
		indexWeapon = (indexWeapon + 1) % listWeapon.Count;
		currentWeapon = listWeapon[indexWeapon];
		currentWeapon.gameObject.SetActive(true);
		OnChangeWeaponEvent();
	}

	private void OnChangeWeaponEvent()
	{
		WeaponAbstract nextWeapon = listWeapon.Count > 1 ? listWeapon[(indexWeapon + 1) % listWeapon.Count] : null;
		if (onChangeWeaponEvent != null)
		{
			onChangeWeaponEvent(currentWeapon, nextWeapon);
		}
	}
}
