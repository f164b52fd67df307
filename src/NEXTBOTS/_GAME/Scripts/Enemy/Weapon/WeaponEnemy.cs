/*
 * Base class for enemy weapons. It holds the base and scaled damage, the current target id and a
 * reload event, and its shooting methods do nothing until a subclass overrides them. Setup copies
 * the weapon data's damage into both damage fields and resets the target to 1. SetMultiDamage
 * later rescales `realDamage` from `originDamage`.
 */
using UnityEngine;
using PathologicalGames;
using System;

public class DataCreateEnemyWeapon
{
    public int damage, hitRate;
    public int hitRateCover;

    public int hitRateMoving;

    public int damageRPG;

    public float radiusRPG;

    public int totalMagazineBullet;
}

public class WeaponEnemy : MonoBehaviour
{
    public Rigidbody rb;

    public event Action reloadEvent;

    public int originDamage;
    public int realDamage;


    [SerializeField] protected bool isReload;

    /// <summary>
    /// Reads the player's health position fresh on every access, so it follows the player as they
    /// move.
    /// </summary>
    protected Vector3 TargetPosition => SingletonMono<PlayerControl>.instance.GetPlayerPosHealth();

    protected SpawnPool poolBullet;

    [SerializeField] protected AudioSource audioSource;

    [SerializeField] protected AudioClip[] fireSound;

    public bool isAttacking;

    protected int currnetTargetID;

    public virtual void Setup(DataCreateEnemyWeapon dataWeapon)
    {
        realDamage = originDamage = dataWeapon.damage;

        ChangeTarget(1);
    }

    public virtual void ChangeTarget(int idTarget)
    {
        currnetTargetID = idTarget;
    }

    public void SetMultiDamage(float multiDamage = 1)
    {
        // The multiplier is clamped to 1–100, so damage never drops below the base value. With a
        // base of 15, 1.5 gives floor(22.5) = 22, and 0.5 is clamped to 1, giving 15.
        multiDamage = Mathf.Clamp(multiDamage, 1, 100);
        realDamage = Mathf.FloorToInt(multiDamage * originDamage);
    }

    public virtual void Shooting()
    {
    }

    public virtual void Shooting(Vector3 targetPos)
    {
    }

    public virtual void ShootThreaten()
    {
    }

    public virtual void ShootThreaten(Vector3 targetPos)
    {
    }

    public virtual void StopShooting()
    {
    }

    protected void Reload()
    {
        // The null check covers the case where no handler is subscribed.
        if(reloadEvent != null)
        {
            reloadEvent();
        }
    }

    public virtual void EndReload()
    {
    }

    public virtual void AutoDestroyWepaon()
    {
    }
}
