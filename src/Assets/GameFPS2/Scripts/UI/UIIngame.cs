/*
 * Runs the in-game HUD: the health bar, ammo text, crosshairs, damage direction indicator,
 * warnings, kill reward popups and the pooled enemy hubs and indicators. Start picks a default
 * crosshair, gets the "PoolInGameUI" pool and blocks UI touch. Setup then binds to the player's
 * camera and subscribes to its health, cover and weapon events. A weapon change rewires the ammo
 * and zoom handlers and picks the crosshair for that weapon type; OnStartUI needs that weapon to
 * be set before it fades the HUD in and unblocks touch. Update grows and shrinks the crosshair
 * spread from mouse movement, recoil and a cover-change tween, and does nothing until a weapon is
 * assigned.
 */
using DG.Tweening;
using PathologicalGames;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

public class UIIngame : SingletonMono<UIIngame>
{
	[SerializeField]
	private GameObject goRenderOverlay;

	public GameObject goNormalUIContainer;

	[SerializeField]
	private CrossHairControl[] crossHairs;

	private CrossHairControl crossHair;

	public float scaleCrosshair;

	/// <summary>
	/// Time since the last spread increase, so mouse movement adds spread at most once every 0.1 s.
	/// </summary>
	private float timeScaleCrossHair;

	public Image imgCurrentWeapon;

	public GameObject imgDamageIndicator;

	/// <summary>
	/// Countdown in seconds for the damage indicator; Update hides the indicator once it reaches
	/// zero.
	/// </summary>
	private float timeShowIndicator;

	public Image imgHealth;

	public CrossHairSniperControl sniperCrossHair;

	public Text txtCurrentAmo;

	public Text txtIdMission;

	[SerializeField]
	private GameObject goBtnPause;

	public Image imgWarningSniper;

	public Image imgWarningRPG;

	/// <summary>
	/// Set true when a reward popup is spawned and false when any reward or boss-healing popup
	/// finishes fading.
	/// </summary>
	private bool isShowingKillReward;

	private Coroutine coroutineShowKillReward;

	private WeaponAbstract currentWeapon;

	[SerializeField]
	private RectTransform panelContainEnemyHub;

	[SerializeField]
	private RectTransform rectSpawnReward;

	[SerializeField]
	private Image imgChangeWeapon;

	[SerializeField]
	private Button btnChangeWeapon;

	[SerializeField]
	private Button btnZoom;

	[SerializeField]
	private Button btnChangeLeftCover;

	[SerializeField]
	private Button btnChangeRightCover;

	[SerializeField]
	private Image imgFire;

	public Image imgCover;

	public Sprite imgCoverStand;

	public Sprite imgCoverCrouch;

	[SerializeField]
	private RectTransform rectContainEquippedItemButton;

	private SpawnPool poolInGameUI;

	public CanvasGroup groupUI;

	private Camera mainCam;

	/// <summary>
	/// Half the camera's pixel size, cached in Setup and used to measure how far the shooter's
	/// screen point is from the centre.
	/// </summary>
	private int xCenterCamPixel;

	private int ycenterCamPixel;

	public Image effectHealth;

	private Tweener twEffectHP;

	public Text lbHealth;

	/// <summary>
	/// Last HP value seen by UpdateHealthBar, used to measure how big each change is. It starts at
	/// 0, so a first call with 100 HP counts as a change of 100.
	/// </summary>
	private int ch_Effect;

	/// <summary>
	/// HP from the previous health event. It holds raw HP, not a percent, and is compared with the
	/// new HP to skip the hit indicator when HP rose.
	/// </summary>
	private float oldPercenthealth;

	/// <summary>
	/// Extra crosshair spread from the cover-change tween, added to the normal crosshair only.
	/// </summary>
	private float crosshairDampingMove;

	private Tweener tweenDampingCrossHair;

	public Transform indicatorContainer;

	private void Start()
	{
		// Sets crossHair so it is not null when the first weapon change deactivates it.
		crossHair = crossHairs[0];
		poolInGameUI = PoolManager.Pools["PoolInGameUI"];
		imgHealth.fillAmount = 1f;
		imgDamageIndicator.SetActive(value: false);
		sniperCrossHair.gameObject.SetActive(value: false);
		txtIdMission.text = string.Empty;
		goNormalUIContainer.SetActive(value: false);
		goBtnPause.SetActive(SingletonMono<TutorialManager>.instance.isDoneTutorial);
		// Touch stays blocked until OnStartUI.
		SingletonMono<SystemUIControl>.instance.ToggleBlockUITouch(isActive: true);
	}

	/// <summary>
	/// Each call adds another subscription to the player's events and another set of equipped item
	/// buttons. For a 1920x1080 camera the cached centre is 960,540.
	/// </summary>
	public void Setup(PlayerControl playerControl)
	{
		mainCam = playerControl.thirdCameraControl.Cam;
		xCenterCamPixel = mainCam.pixelWidth / 2;
		ycenterCamPixel = mainCam.pixelHeight / 2;
		goNormalUIContainer.SetActive(value: true);
		playerControl.playerHealth.onHealthChangeEvent += HealthChangeHandle;
		playerControl.characterMotor.onReachLimitSideCover += OnChangeCoverEvent;
		playerControl.weaponControl.onChangeWeaponEvent += OnChangeWeaponEvent;
		SetEquippedItemBattle();
	}

	/// <summary>
	/// The indicator is handed back so the caller can later pass the same transform to
	/// RemoveIndicatorEnemy.
	/// </summary>
	public void AddIndicatorEnemy(out Transform indicator, Transform transEnemy)
	{
		indicator = poolInGameUI.Spawn("EnemyIndicator", indicatorContainer);
		indicator.GetComponent<EnemyIndicator>().Setup(mainCam, transEnemy);
	}

	public void RemoveIndicatorEnemy(Transform indicator)
	{
		poolInGameUI.Despawn(indicator);
	}

	public void OnStartUI()
	{
		SingletonMono<SystemUIControl>.instance.ToggleBlockUITouch(isActive: false);
		groupUI.DOFade(1f, 0.5f);
		// Dereferences currentWeapon, so a weapon change must have happened first.
		crossHair.gameObject.SetActive(currentWeapon.isCrosshair);
	}

	public EnemyHub SpawnEnemyHub(Transform transfollow)
	{
		Transform transform = poolInGameUI.Spawn("prefabEnemyHub", panelContainEnemyHub);
		// Puts the pooled hub at the panel's origin before EnemyHub.Setup gives it the target to
		// follow.
		transform.localPosition = Vector3.zero;
		EnemyHub component = transform.GetComponent<EnemyHub>();
		component.Setup(transfollow);
		return component;
	}

	public EnemyHub SpawnTransporterHub(Transform transfollow)
	{
		Transform transform = poolInGameUI.Spawn("prefabEnemyTransporterHub", panelContainEnemyHub);
		transform.localPosition = Vector3.zero;
		EnemyHub component = transform.GetComponent<EnemyHub>();
		component.Setup(transfollow);
		return component;
	}

	/// <summary>
	/// The indicator is shown before oldPercenthealth is updated, because the indicator check
	/// compares against the previous HP.
	/// </summary>
	private void HealthChangeHandle(int curHP, int maxHP, Transform transEnemyShoot)
	{
		UpdateHealthBar(curHP, maxHP);
		ShowImagePlayerGetHit(transEnemyShoot, curHP);
		oldPercenthealth = curHP;
	}

	private void ShowImagePlayerGetHit(Transform transEnemyShoot, float curHP)
	{
		// An HP increase (healing) shows no indicator; equal HP still shows one.
		if (!(oldPercenthealth < curHP))
		{
			float angle = 0f;
			if (transEnemyShoot == null)
			{
				angle = 0f;
			}
			else
			{
				// The enemy point is moved to the camera's height so the dot product measures
				// horizontal facing only.
				Vector3 toEnemy = new Vector3(transEnemyShoot.position.x, mainCam.transform.position.y, transEnemyShoot.position.z) - mainCam.transform.position;
				float facing = Vector3.Dot(toEnemy.normalized, mainCam.transform.forward);
				Vector3 screenPos = mainCam.WorldToScreenPoint(transEnemyShoot.position);
				Vector2 from = new Vector2(screenPos.x - xCenterCamPixel, screenPos.y - ycenterCamPixel);
				// An enemy that is on screen gives angle 0. With a 1920x1080 camera, screen point
				// (1500,300) gives offset (540,-240), which is inside 960x540.
				if (Mathf.Abs(from.x) < xCenterCamPixel && Mathf.Abs(from.y) < ycenterCamPixel)
				{
					angle = 0f;
				}
				else if (facing < 0f)
				{
					// A shooter behind the camera also falls back to angle 0.
					angle = 0f;
				}
				else
				{
					from.Normalize();
					// The -90 makes straight up (0,1) map to 0 degrees. For example, offset
					// (1440,0) gives 0-90 = -90, a clockwise turn toward the right.
					angle = Mathf.Atan2(from.y, from.x) * Mathf.Rad2Deg - 90f;
				}
			}
			timeShowIndicator = 0.4f;
			imgDamageIndicator.SetActive(value: true);
			imgDamageIndicator.transform.localEulerAngles = new Vector3(0f, 0f, angle);
		}
	}

	public void UpdateHealthBar(int curHP, int maxHP)
	{
		// Changes above 20 HP animate at 0.05 s per HP, so 100 to 70 takes 1.5 s; smaller changes
		// snap at once. With maxHP 0 the float division gives infinity or NaN instead of throwing.
		int hpChange = Mathf.Abs(ch_Effect - curHP);
		ch_Effect = curHP;
		float healthFill = (float)curHP / maxHP;
		// Stops any running fill tween so two tweens do not fight over fillAmount.
		imgHealth.DOKill();
		if (hpChange > 20)
		{
			imgHealth.DOFillAmount(healthFill, hpChange * 0.05f);
		}
		else
		{
			imgHealth.fillAmount = healthFill;
		}
		string text = string.Empty;
		// The thresholds and the "%" label use curHP itself, not the fill ratio.
		if (curHP < 25)
		{
			text = "<color=#ff0000ff>" + curHP + "% </color>";
			if (twEffectHP != null)
			{
				// A new looping pulse starts only when none is playing, so repeated hits below 25
				// do not stack tweens.
				if (!twEffectHP.IsPlaying())
				{
					// Loops forever, fading alpha toward 1 and back every 0.2 s.
					twEffectHP = effectHealth.DOFade(1f, 0.2f).SetLoops(-1, LoopType.Yoyo);
				}
			}
			else
			{
				twEffectHP = effectHealth.DOFade(1f, 0.2f).SetLoops(-1, LoopType.Yoyo);
			}
		}
		else if (curHP < 50)
		{
			text = "<color=#ffff00ff>" + curHP + "% </color>";
			// Makes the overlay transparent red and kills the pulse. Kill does not restore alpha,
			// so the colour is set explicitly.
			effectHealth.color = new Color(1f, 0f, 0f, 0f);
			if (twEffectHP != null)
			{
				twEffectHP.Kill();
			}
		}
		else
		{
			text = "<color=#ffffffff>" + curHP + "% </color>";
			effectHealth.color = new Color(1f, 0f, 0f, 0f);
			if (twEffectHP != null)
			{
				twEffectHP.Kill();
			}
		}
		lbHealth.text = text;
	}

	public void OnChangeWeaponEvent(WeaponAbstract currentWeapon, WeaponAbstract nextWeapon)
	{
		if (this.currentWeapon != null)
		{
			// Unhooks the previous weapon so only the current one drives the ammo text and zoom. A
			// null new weapon stops after this, and the old reference is kept.
			this.currentWeapon.onUpdateAmoEvent -= UpdateAmoHandler;
			this.currentWeapon.onZoomEvent -= OnZoomEvent;
		}
		if (!(currentWeapon == null))
		{
			this.currentWeapon = currentWeapon;
			imgCurrentWeapon.sprite = currentWeapon.spriteWeapon;
			this.currentWeapon.onUpdateAmoEvent += UpdateAmoHandler;
			this.currentWeapon.onZoomEvent += OnZoomEvent;
			this.currentWeapon.UpdateAmmoText();
			crossHair.gameObject.SetActive(value: false);
			// crossHairs needs at least five entries; every weapon type not listed uses index 4.
			switch (this.currentWeapon.weaponType)
			{
			case WeaponType.auto_gun:
				crossHair = crossHairs[0];
				break;
			case WeaponType.hand_gun:
				crossHair = crossHairs[1];
				break;
			case WeaponType.shotgun:
				crossHair = crossHairs[2];
				break;
			case WeaponType.machine_gun:
				crossHair = crossHairs[3];
				break;
			default:
				crossHair = crossHairs[4];
				break;
			}
			crossHair.gameObject.SetActive(this.currentWeapon.isCrosshair);
			if (currentWeapon != null)
			{
				if (currentWeapon.zoom > 0f)
				{
					btnZoom.gameObject.SetActive(value: true);
				}
				else
				{
					btnZoom.gameObject.SetActive(value: false);
				}
			}
			// With no next weapon the method returns early, hides the swap button and leaves the
			// cover button's interactable state unchanged.
			if (nextWeapon == null)
			{
				btnChangeWeapon.gameObject.SetActive(value: false);
				return;
			}
			btnChangeWeapon.gameObject.SetActive(value: true);
			imgChangeWeapon.sprite = nextWeapon.spriteWeapon;
			// Enables the cover button unless the weapon is a machine gun (see
			// SetInteracbleBtnCover).
			SetInteracbleBtnCover(isInteracble: true);
		}
	}

	private void UpdateAmoHandler(int curent, int total)
	{
		// For example, 12 and 90 show "12" in yellow followed by "/90" in cyan.
		txtCurrentAmo.text = "<color=#ffff00ff>" + curent + "</color><color=#00ffffff>/" + total + "</color>";
	}

	/// <summary>
	/// Non-sniper zoom hides the normal crosshair. Sniper zoom swaps it for the sniper crosshair.
	/// Un-zooming restores the normal one only if the weapon uses a crosshair.
	/// </summary>
	public void OnZoomEvent(bool isZoom, bool isWeaponSniper)
	{
		if (!isWeaponSniper)
		{
			if (isZoom)
			{
				crossHair.gameObject.SetActive(value: false);
			}
			else
			{
				crossHair.gameObject.SetActive(currentWeapon.isCrosshair);
			}
		}
		else if (isZoom)
		{
			sniperCrossHair.gameObject.SetActive(value: true);
			crossHair.gameObject.SetActive(value: false);
		}
		else
		{
			sniperCrossHair.gameObject.SetActive(value: false);
			crossHair.gameObject.SetActive(currentWeapon.isCrosshair);
		}
	}

	private void Update()
	{
		// Nothing here runs without a weapon, including the damage indicator countdown.
		if (!(currentWeapon == null))
		{
			timeShowIndicator -= Time.deltaTime;
			if (timeShowIndicator <= 0f)
			{
				imgDamageIndicator.SetActive(value: false);
			}
			timeScaleCrossHair += Time.deltaTime;
			if (timeScaleCrossHair >= 0.1f)
			{
				timeScaleCrossHair = 0f;
				// Every 0.1 s spread grows by mouse delta magnitude / 105, capped at 0.5. A
				// magnitude of 21 adds 0.2 per tick, so the third tick reaches 0.6 and is clamped
				// to 0.5.
				scaleCrosshair += InputManager.deltaMouse.magnitude / 105f;
				if (scaleCrosshair >= 0.5f)
				{
					scaleCrosshair = 0.5f;
				}
			}
			if (InputManager.deltaMouse == Vector3.zero)
			{
				// When the mouse is still, spread eases toward 0 by 6·dt of the remaining gap each
				// frame, about 10% per frame at 60 fps.
				scaleCrosshair = Mathf.Lerp(scaleCrosshair, 0f, 6f * Time.deltaTime);
			}
			// While recoil (crosshairCurentDrop) is at least 0.1 either way, its negation replaces
			// the mouse spread. The sniper crosshair never gets the cover damping.
			if (Mathf.Abs(currentWeapon.crosshairCurentDrop) >= 0.1f)
			{
				crossHair.UpdateCrossHair(0f - currentWeapon.crosshairCurentDrop + crosshairDampingMove);
				sniperCrossHair.UpdateCrossHair(0f - currentWeapon.crosshairCurentDrop);
			}
			else
			{
				crossHair.UpdateCrossHair(scaleCrosshair + crosshairDampingMove);
				sniperCrossHair.UpdateCrossHair(scaleCrosshair);
			}
		}
	}

	public void ChangeToObserverMode()
	{
	}

	public void OnPauseDialog()
	{
		SingletonMono<DialogManager>.instance.ShowDialog(DialogIndex.PauseDialog);
	}

	public void WarningSniper()
	{
		// Resetting to opaque white and killing the old tween restarts the warning cleanly if it
		// is triggered again.
		imgWarningSniper.gameObject.SetActive(value: true);
		imgWarningSniper.color = Color.white;
		imgWarningSniper.DOKill();
		// Four yoyo loops of 0.7 s (2.8 s) blink the warning twice; it ends opaque and OnComplete
		// then hides it.
		imgWarningSniper.DOFade(0f, 0.7f).SetLoops(4, LoopType.Yoyo).OnComplete(delegate
		{
			imgWarningSniper.gameObject.SetActive(value: false);
		});
	}

	public void WarningRPG()
	{
		imgWarningRPG.gameObject.SetActive(value: true);
		imgWarningRPG.color = Color.white;
		imgWarningRPG.DOKill();
		// Three yoyo loops of 0.5 s fade out, in and out again (1.5 s) before hiding.
		imgWarningRPG.DOFade(0f, 0.5f).SetLoops(3, LoopType.Yoyo).OnComplete(delegate
		{
			imgWarningRPG.gameObject.SetActive(value: false);
		});
	}

	public void OnHeadShot(int numberCash)
	{
		StartCoroutine(SpawnPrefabReward(KillEnemyRewardType.Headshot, 1f, numberCash));
	}

	public void OnMultipleKill(int count, bool _isHeadshot)
	{
		// Counts below 2 show a single 2 s Headshot popup and ignore _isHeadshot. Counts 2–5 map
		// to named kills, and 6 or more shows MultiKill.
		KillEnemyRewardType rewardType = KillEnemyRewardType.Headshot;
		if (count >= 2)
		{
			switch (count)
			{
			case 2:
				rewardType = KillEnemyRewardType.DoubleKill;
				break;
			case 3:
				rewardType = KillEnemyRewardType.TripleKill;
				break;
			case 4:
				rewardType = KillEnemyRewardType.UltraKill;
				break;
			case 5:
				rewardType = KillEnemyRewardType.Rampageee;
				break;
			default:
				rewardType = KillEnemyRewardType.MultiKill;
				break;
			}
		}
		if (rewardType == KillEnemyRewardType.Headshot)
		{
			coroutineShowKillReward = StartCoroutine(SpawnPrefabReward(rewardType, 2f));
		}
		else if (_isHeadshot)
		{
			// A multi-kill with a headshot shows the headshot popup first and the multi-kill popup
			// 0.75 s later, so the two overlap.
			StartCoroutine(SpawnTwoReward(rewardType, 2f));
		}
		else
		{
			StartCoroutine(SpawnPrefabReward(rewardType, 2f));
		}
	}

	private IEnumerator SpawnTwoReward(KillEnemyRewardType rewardType, float timeShow, int number = 1)
	{
		StartCoroutine(SpawnPrefabReward(KillEnemyRewardType.Headshot, 1f, number));
		yield return new WaitForSeconds(0.75f);
		StartCoroutine(SpawnPrefabReward(rewardType, 2f));
	}

	private IEnumerator SpawnPrefabReward(KillEnemyRewardType rewardType, float timeShow, int number = 1)
	{
		// Waits one frame before spawning.
		yield return null;
		isShowingKillReward = true;
		Transform rectPrefab = poolInGameUI.Spawn("prefabRewardKillEnemy", rectSpawnReward);
		rectPrefab.GetComponent<PrefabRewardKillEnemy>().Setup(rewardType, number);
		rectPrefab.position = rectSpawnReward.position;
		CanvasGroup canvasGroup = rectPrefab.GetComponent<CanvasGroup>();
		// The popup rises 100 units over a third of timeShow while fading over all of it: for 2 s,
		// that is a 0.667 s rise and a 2 s fade.
		rectPrefab.DOMove(new Vector3(rectPrefab.position.x, rectPrefab.position.y + 100f, rectPrefab.position.z), timeShow / 3f);
		canvasGroup.DOFade(0f, timeShow).OnComplete(delegate
		{
			poolInGameUI.Despawn(rectPrefab);
			// Alpha is restored after despawning so the reused pooled instance starts visible.
			canvasGroup.alpha = 1f;
			isShowingKillReward = false;
		});
	}

	public void OnHealingHpForBoss(Transform pos, int amount)
	{
		StopCoroutine(SpawnPrefabHealingHpForBoss(pos, amount));
		StartCoroutine(SpawnPrefabHealingHpForBoss(pos, amount));
	}

	private IEnumerator SpawnPrefabHealingHpForBoss(Transform pos, int amount)
	{
		// The whole body runs on the first step, before the final yield.
		Transform rectPrefab = poolInGameUI.Spawn("prefabHealingHpForBoss", panelContainEnemyHub);
		rectPrefab.localPosition = Vector3.zero;
		// Projects the world position with Camera.main, not the cached mainCam.
		rectPrefab.position = Camera.main.WorldToScreenPoint(pos.position);
		rectPrefab.GetComponent<PrefabHpHealingForBoss>().Setup(amount);
		CanvasGroup canvasGroup = rectPrefab.GetComponent<CanvasGroup>();
		// Matches a reward popup with timeShow 2: a 0.667 s rise and a 2 s fade.
		rectPrefab.DOMove(new Vector3(rectPrefab.position.x, rectPrefab.position.y + 100f, rectPrefab.position.z), 0.6666667f);
		canvasGroup.DOFade(0f, 2f).OnComplete(delegate
		{
			poolInGameUI.Despawn(rectPrefab);
			canvasGroup.alpha = 1f;
			isShowingKillReward = false;
		});
		yield return null;
	}

	public void SetStateImageCover(bool isCrouch)
	{
		if (isCrouch)
		{
			imgCover.sprite = imgCoverCrouch;
		}
		else
		{
			imgCover.sprite = imgCoverStand;
		}
	}

	public void SetInteracbleBtnCover(bool isInteracble)
	{
		// Dereferences currentWeapon, so a weapon must be assigned. Machine guns always keep the
		// cover button disabled.
		if (currentWeapon.weaponType == WeaponType.machine_gun)
		{
			isInteracble = false;
		}
		imgCover.GetComponent<Button>().interactable = isInteracble;
	}

	public void OnToggleCover()
	{
		InputManager.OnToggleCover();
	}

	public void OnChangeGun()
	{
		InputManager.OnChangeGun();
	}

	public void OnFire(bool isFiring)
	{
		InputManager.OnFire(isFiring);
		// The fire button dims to half alpha while firing.
		imgFire.color = ((!isFiring) ? new Color(1f, 1f, 1f, 1f) : new Color(1f, 1f, 1f, 0.5f));
	}

	public void OnReload()
	{
		InputManager.OnReload();
	}

	public void OnZoom()
	{
		InputManager.OnZoom();
	}

	public void OnChangePlayerCover(bool isRightSide)
	{
		// Switching sides always shows the standing cover icon first.
		SetStateImageCover(isCrouch: false);
		InputManager.OnChangePlayerCover(isRightSide);
	}

	public void OnChangeCoverEvent(bool isReachLeftLimit, bool isReachRightLimit)
	{
		if (tweenDampingCrossHair != null)
		{
			tweenDampingCrossHair.Kill();
		}
		float dampingDest = 0f;
		// Tweens a local value from 0 to 0.25 over 0.7 s and back (two yoyo loops, 1.4 s), copying
		// it into crosshairDampingMove so the crosshair briefly widens. The previous tween is
		// killed first so the two do not overlap.
		tweenDampingCrossHair = DOTween.To(() => dampingDest, delegate(float x)
		{
			dampingDest = x;
		}, 0.25f, 0.7f).SetLoops(2, LoopType.Yoyo).OnUpdate(delegate
		{
			crosshairDampingMove = dampingDest;
		});
		// Reaching the left limit disables the left button and enables the right one, but only
		// while the left button is still enabled. If both flags are true, this branch wins when
		// left is enabled.
		if (isReachLeftLimit && btnChangeLeftCover.interactable)
		{
			btnChangeLeftCover.interactable = false;
			btnChangeRightCover.interactable = true;
		}
		else if (isReachRightLimit && btnChangeRightCover.interactable)
		{
			btnChangeRightCover.interactable = false;
			btnChangeLeftCover.interactable = true;
		}
		else if (!isReachLeftLimit && !isReachRightLimit)
		{
			btnChangeRightCover.interactable = true;
			btnChangeLeftCover.interactable = true;
		}
	}

	public void SetEquippedItemBattle()
	{
		// Creates one button per item whose type is equip. Buttons already under the container are
		// not removed.
		foreach (KeyValuePair<string, ItemBattleData> playerItemBattleDatum in SingletonMono<DataAPIManager>.instance.GetPlayerItemBattleData())
		{
			if (playerItemBattleDatum.Value.itemBattleType == ItemBattleType.equip)
			{
				GameObject gameObject = Object.Instantiate(Resources.Load("InGame/equippItemBattle", typeof(GameObject))) as GameObject;
				// worldPositionStays false lets the button take its layout from the container.
				gameObject.transform.SetParent(rectContainEquippedItemButton, worldPositionStays: false);
				gameObject.GetComponent<EquippedItemButton>().Setup(playerItemBattleDatum.Value);
			}
		}
	}

	public void SetActionFalseAllUIInGame()
	{
		goRenderOverlay.SetActive(value: false);
		// Deactivating this GameObject also stops its Update and any running coroutines.
		base.gameObject.SetActive(value: false);
	}
}
