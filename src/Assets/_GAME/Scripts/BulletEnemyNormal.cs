/*
 * Moves a pooled enemy bullet forward at a fixed speed each physics step and returns it to the
 * "PoolBulletEnemy" pool either after `lifespan` seconds or when a short raycast ahead hits
 * something in `maskBullet`. Setup must run on every spawn: it rolls whether the tracer line
 * shows, aims the bullet and starts the timed despawn, which OnDespawned later stops. On a hit the
 * impact sound always plays, and for bullets not flagged `isHitPlayer` a metal impact effect is
 * spawned from the same pool about one time in five.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using DG.Tweening;
using PathologicalGames;

public class BulletEnemyNormal : MonoBehaviour
{
    [SerializeField] private float lifespan = 3f;

    [SerializeField] private int speed;

    [SerializeField] private LayerMask maskBullet;

    [SerializeField] private Transform prefabImpactMetal;

    /// <summary>
    /// Rolled in Setup from a weapon-specific range, and the tracer shows only above 0.7. For
    /// example, Shotgun rolls 0.5–1, so the line shows about 60% of the time ((1−0.7)/0.5), while
    /// Riffile rolls 0–1 and shows it about 30% of the time.
    /// </summary>
    float rateOnBullet = 1;

    [SerializeField] private GameObject lineObj;

    Vector3 rateScaleBullet = new Vector3(0.6f, 0.6f, -0.4f);

    Transform trans;
    bool isActive;

    Vector3 dirTarget;


    RaycastHit hit;

    bool isHitPlayer;
    void Awake()
    {
        trans = transform;
    }

    /// <summary>
    /// Started and stopped by its string name, which is what lets OnDespawned cancel it with
    /// StopCoroutine("TimedDespawn").
    /// </summary>
    IEnumerator TimedDespawn()
    {
        yield return new WaitForSeconds(lifespan);
        PoolManager.Pools["PoolBulletEnemy"].Despawn(trans);
    }

    /// <summary>
    /// Despawn hook: cancels the pending timed despawn so a reused bullet does not get despawned by
    /// an earlier spawn's timer.
    /// </summary>
    public void OnDespawned()
    {
        StopCoroutine("TimedDespawn");
        isActive = false;
    }

    public virtual void Setup(int damage, Vector3 dirTarget, bool _isHitPlayer, WeaponEnemyType weaponEnemyType)
    {
        isActive = true;

        switch (weaponEnemyType)
        {
            case WeaponEnemyType.Riffile:
                rateOnBullet = Random.Range(0f, 1f);
                rateScaleBullet = new Vector3(0.6f, 0.6f, -0.4f);
                break;
            case WeaponEnemyType.Shotgun:
                rateOnBullet = Random.Range(0.5f, 1f);
                rateScaleBullet = new Vector3(0.6f, 0.6f, -0.4f);
                break;
            case WeaponEnemyType.Sniper:
                rateOnBullet = Random.Range(0f, 1f);
                rateScaleBullet = new Vector3(0.6f, 0.6f, -0.4f);
                break;
            case WeaponEnemyType.HMG:
                rateOnBullet = Random.Range(0.3f, 1f);
                rateScaleBullet = new Vector3(0.6f, 0.6f, -0.4f);
                break;
            case WeaponEnemyType.MiniGun:
                rateOnBullet = Random.Range(0.3f, 1f);
                rateScaleBullet = new Vector3(0.6f, 0.6f, -0.4f);
                break;
            default:
                rateOnBullet = Random.Range(0f, 1f);
                rateScaleBullet = new Vector3(0.6f, 0.6f, -0.4f);
                break;
        }
        lineObj.transform.localScale = rateScaleBullet;
        if (rateOnBullet > 0.7f)
        {
            lineObj.SetActive(true);

        }
        else
        {
            lineObj.SetActive(false);
        }

        isHitPlayer = _isHitPlayer;
        this.dirTarget = dirTarget;
        transform.forward = dirTarget;
        StartCoroutine("TimedDespawn");
    }

    void FixedUpdate()
    {
        trans.Translate(Vector3.forward * Time.fixedDeltaTime * speed);
        // Runs after the move, from the new position, with a ray as long as one step's travel, so
        // it covers the span the bullet will cross next step.
        if (Physics.Raycast(trans.position, trans.forward, out hit, speed * Time.fixedDeltaTime, maskBullet))
        {
            SingletonMono<SoundManager>.instance.PlayImpactSFX();
            if (!isHitPlayer && Random.value < 0.2f)
            {
                // This local `trans` shadows the field; `this.trans` still refers to the bullet,
                // so the impact faces back along the bullet's path.
                Transform trans = PoolManager.Pools["PoolBulletEnemy"].Spawn(prefabImpactMetal);
                trans.SetParent(null);
                trans.position = transform.position;
                trans.forward = -this.trans.forward;
                trans.GetComponent<BulletImpact>().Settup("PoolBulletEnemy", true);
            }
            PoolManager.Pools["PoolBulletEnemy"].Despawn(trans);
        }
    }
}
