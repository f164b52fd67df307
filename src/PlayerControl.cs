/*
 * Central player singleton that wires health, movement, camera, weapons and the in-game UI
 * together. Setup runs first: it binds the UI, prepares weapons aimed along the camera transform,
 * seeds health from the default config and starts the scripted entrance, whose completion calls
 * OnStartGame. Only after OnStartGame do hits reach PlayerHealth, which calls OnDead once health
 * drops to zero or below.
 */
using UnityEngine;
using System;

public class PlayerControl : SingletonMono<PlayerControl>
{
	[Tooltip("Get current player state: health, Position to look at/shoot...")]
	public PlayerHealth playerHealth;
	[Tooltip("Control player movement")]
	public CharacterMotor characterMotor;
	[Tooltip("Control Player's current field of view")]
	public ThirdPersonCamera thirdCameraControl;
	[Tooltip("Control Player's weapons")]
	public WeaponControl weaponControl;
	[HideInInspector]
	public UIIngame uiIngame;
	public Transform anchorPosShootEnemy;
	/// <summary>
	/// False until OnStartGame and again after OnDead, so hits during the entrance or after death
	/// are ignored.
	/// </summary>
	private bool isgetDamage;
    private Transform enemyMeleeTrans;
    private System.Action CallBackDead;
	public Vector3 GetPlayerPosHealth() // cho enemy b?n thì tr? v? v? trí ð?u
	{
		return anchorPosShootEnemy.position;
    }

    public Vector3 GetPlayerPosFoot()
    {
		// The foot point is 1.7 units below the anchor, so an anchor at y = 1.8 gives y = 0.1.
		return new Vector3(anchorPosShootEnemy.position.x, anchorPosShootEnemy.position.y - 1.7f, anchorPosShootEnemy.position.z);
	}
	public void Setup ()
	{
     
        uiIngame = SingletonMono<UIIngame>.instance;
        uiIngame.Setup(this);
		if (weaponControl == null)
			weaponControl = gameObject.GetComponent<WeaponControl> ();
		weaponControl.Setup ();
		weaponControl.transDirection = thirdCameraControl.transform;
        if (characterMotor == null)
            characterMotor = gameObject.GetComponent<CharacterMotor>();
        playerHealth.SetupHealth (ConfigManager.configDefault.playerHealth);
       
		gameObject.GetComponent<PlayerStartAction> ().Setup ();
    }

	public void OnStartGame ()
	{
		isgetDamage = true;
        // Uses movement set 0, the same one PlayerStartAction walks to during the entrance.
        var data = SceneConfig.instance.GetInfoMove(0);
        characterMotor.Setup (data.listPlayerMovement,data.startCover);
        characterMotor.CheckInteracbleButtonChangeCover();
        weaponControl.EndStartAction();
	}

	// Call from Medikit button in game UI
	public void OnUseHealthKit ()
	{
		// Goes through the CurrentHealth setter, so 80 of 100 becomes 100, not 130.
		playerHealth.CurrentHealth += 50;
	}
    public void OnTakeDamage (int damage,Transform transEnenmyShoot = null,bool isMelee =false ,System.Action callback = null)//  transEnenmyShoot : v? trí gun enemy ð? b?n
    {

        if (isMelee)
        {
            // The melee attacker and callback are stored even while damage is off, and they are
            // kept across later ranged hits; OnDead hands them to the camera.
            CallBackDead = callback;
            enemyMeleeTrans =transEnenmyShoot;
        }
        if (isgetDamage)
        {
            playerHealth.OnTakeDamage(damage ,transEnenmyShoot );
        }
    }

	//Call when player health = 0
	public void OnDead ()
	{
        isgetDamage = false;
        characterMotor.movementState = CharacterMovementState.Hiding;
        thirdCameraControl.PlayerDead(enemyMeleeTrans, CallBackDead);
        MissionManager.instance.OnPlayerDie();
        gameObject.SetActive(false);
	}
}
