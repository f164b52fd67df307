/*
 * Boss laser that, while `isAttacking`, draws a LineRenderer beam from `transPosOrigin` toward
 * `transPosFoward` each frame and raycasts it up to `weaponRange` against `mask`. The beam end and
 * the impact marker sit at the hit point, or at full range on a miss. Charging shows the charge
 * effect. Shooting hides it and turns on the muzzle, impact and beam, and StopShooting hides all
 * of them. The audio methods switch clips on the shared `audioSource` independently of the beam
 * state.
 */
using UnityEngine;

public class BossLaserWeaponLaser : WeaponEnemy
{
    [SerializeField] private LineRenderer laserLine;

    [SerializeField] private float weaponRange = 100f, UVTime = 5, rateOfFire, initialBeamOffset = 10;

    [SerializeField] private Transform transPosOrigin, transPosFoward;

    [SerializeField] private LayerMask mask;

    [SerializeField] private GameObject goMuzzle;

    [SerializeField] private GameObject goChargeWeapon;

    [SerializeField] private Transform transImpact;

    private Vector3 direction;
    private RaycastHit hit;
    private float timeCount;

    public AudioClip startShootClip, shootLoopClip, closeShootClip;
    public Transform targetShootLaser;
    void Awake()
    {
        transImpact.gameObject.SetActive(false);
        goMuzzle.SetActive(false);
    }

    public override void Setup(DataCreateEnemyWeapon dataWeapon)
    {
        base.Setup(dataWeapon);
        laserLine.enabled = false;
        isAttacking = false;
        goChargeWeapon.SetActive(false);
        goMuzzle.SetActive(false);
        transImpact.gameObject.SetActive(false);
    }

    public override void Shooting()
    {
        goChargeWeapon.SetActive(false);
        goMuzzle.SetActive(true);
        transImpact.gameObject.SetActive(true);
        isAttacking = true;
        laserLine.enabled = true;
    }

    public void Charging()
    {
        goChargeWeapon.SetActive(true);
    }

    public void PlayStartShootSFX()
    {
        audioSource.clip = startShootClip;
        audioSource.PlayOneShot(startShootClip);
    }

    public void PlayShootLoopSFX()
    {
        audioSource.clip = shootLoopClip;
        // Looping stays on after this; PlayEndShootSFX stops the loop and plays the closing clip
        // as a one-shot.
        audioSource.loop = true;
        audioSource.Play();
    }

    public void PlayEndShootSFX()
    {
        audioSource.Stop();
        audioSource.PlayOneShot(closeShootClip);
    }

    public void PauseShootSFX()
    {
        audioSource.Pause();
    }

    public void UnPauseShootSFX()
    {
        audioSource.UnPause();
    }

    void Update()
    {
        // The direction is recomputed every frame even when not attacking, so it tracks the
        // animated anchors.
        direction = (transPosFoward.position - transPosOrigin.position).normalized;

        if (isAttacking)
        {
            // Scrolls the beam texture horizontally by UVTime units per second, starting from
            // initialBeamOffset, to animate the beam.
            laserLine.material.SetTextureOffset("_MainTex", new Vector2(Time.time * UVTime + initialBeamOffset, 0));

            laserLine.SetPosition(0, transPosOrigin.position);

            if (Physics.Raycast(transPosOrigin.position, direction, out hit, weaponRange, mask))

            {
                transImpact.position = hit.point;
                laserLine.SetPosition(1, transImpact.position);
                EnemyOnDamage enemyOnDamage = hit.collider.gameObject.GetComponent<EnemyOnDamage>();

                if (enemyOnDamage != null)
                {
                    // This counter is shared with the player check below, and both add `deltaTime`
                    // in the same frame. When both conditions hold, the counter climbs twice as
                    // fast, and the enemy branch, checked first, usually resets it before the
                    // player branch reaches `rateOfFire`.
                    timeCount += Time.deltaTime;

                    if (timeCount >= rateOfFire)
                    {
                        timeCount = 0;
                        enemyOnDamage.ApplyDamage(Vector3.zero, hit.point, realDamage, realDamage);
                    }
                }

                // The player is hurt only when the beam's impact point lands within 3 units of
                // their health position, not by a direct ray hit on the player.
                if (Vector3.Distance(transImpact.position, TargetPosition) <= 3f)
                {
                    timeCount += Time.deltaTime;

                    if (timeCount >= rateOfFire)
                    {
                        timeCount = 0;
                        SingletonMono<PlayerControl>.instance.OnTakeDamage(realDamage);
                    }
                }
            }
            else
            {
                // On a miss, the beam and impact marker both sit at full range along the
                // direction.
                laserLine.SetPosition(1, transPosOrigin.position + direction * weaponRange);
                transImpact.position = transPosOrigin.position + direction * weaponRange;
            }
        }
    }

    public override void StopShooting()
    {
        isAttacking = false;
        goMuzzle.SetActive(false);
        transImpact.gameObject.SetActive(false);
        goChargeWeapon.SetActive(false);
        laserLine.enabled = false;
    }
}
