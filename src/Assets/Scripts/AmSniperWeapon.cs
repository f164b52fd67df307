/*
 * Runs a sniper-style weapon that fires single shots or bursts through a shot algorithm chosen
 * once at start: bullet projectiles when a projectile prefab is set, raycasts otherwise. Each
 * frame OnUpdate fires while the trigger is held and counts shots against burstRate. It waits
 * burstPause seconds between bursts, can finish a half-fired burst after release, and starts a
 * reload when the clip is empty. A reload plays its animation at once, and EndReload moves ammo
 * from reserve to clip reloadTimeUI seconds later, but only if reloading is still set then.
 */
using System;
using System.Collections;
using UnityEngine;

public class AmSniperWeapon : WeaponAbstract
{
    /// <summary>
    /// Builds the impact, tracer, smoke and shell pools and picks the shot algorithm before handing
    /// over to base.StartWeapon. The projectile pool is made only when a projectile prefab exists,
    /// which is also the case that selects the bullet-based algorithm.
    /// </summary>
    public override void StartWeapon(WeaponData weaponLevelData, ConfigWeaponRecord configWeapon, WeaponControl wpc)
    {
        CreatePrefabPool(prefabImpactEnemy);
        CreatePrefabPool(prefabImpactMetal);
        CreatePrefabPool(prefabImpactDirt);
        CreatePrefabPool(prefabImpactConcrete);
        CreatePrefabPool(prefabImpactShield);
        CreatePrefabPool(tracerPrefab);
        CreatePrefabPool(smokePrefab);
        CreatePrefabPool(shellPrefab);
        if (prefabProjectile != null)
        {
            CreatePrefabPool(prefabProjectile);
            shotAlgorithm = new CreateBulletShotAlgorithm();
        }
        else
        {
            shotAlgorithm = new RaycastShotAlgorithm();
        }
        // Set before the base call, so it is already true while base.StartWeapon runs.
        isWeaponSniper = true;
        base.StartWeapon(weaponLevelData, configWeapon, wpc);
    }

    public override void OnUpdate()
    {
        // The canFire test here gives semi-fire its effect: once a shot with isSemiFire clears
        // canFire, holding the trigger does nothing until FireUp re-arms it.
        if (isFire && !reloading && canFire && !ready)
        {
            Fire();
        }
        // A full burst closes here: auto-completion is cancelled and burstTimer gathers frame time
        // until it reaches burstPause, then both counters reset. With burstRate 3 and burstPause
        // 0.5, a fourth shot waits at least 0.5 s after the third.
        if (burstCounter >= burstRate)
        {
            autoCompleteBurstFire = false;
            burstTimer += Time.deltaTime;
            if (burstTimer >= burstPause)
            {
                burstCounter = 0;
                burstTimer = 0f;
            }
        }
        else if (countBulletCurent > 0 && autoCompleteBurstFire)
        {
            // An unfinished burst whose trigger was released keeps firing frame by frame until
            // burstRate is reached or the clip runs out, still paced by Fire's timer test.
            Fire();
        }
        if (reloadAutomatically && countBulletCurent <= 0 && !reloading)
        {
            Reload();
        }
    }

    public void Fire()
    {
        // ReloadFromUI sets fireTimer to -reloadTime, so this test also holds fire back until
        // fireTimer climbs back to actualROF.
        if (fireTimer >= actualROF && burstCounter < burstRate && canFire)
        {
            if (countBulletCurent <= 0)
            {
                return;
            }
            FireHandle();
            fireTimer = 0f;
            burstCounter++;
            countBulletCurent--;
            // Each shot lowers both crosshair and accuracy; only accuracy is clamped at zero.
            crosshairCurentDrop -= crosshairDropPerShot;
            currentAccuracy -= accuracyDropPerShot;
            if (currentAccuracy <= 0f)
            {
                currentAccuracy = 0f;
            }
            if (isSemiFire)
            {
                canFire = false;
            }
            if (WeaponAnimationComponent != null)
            {
                WeaponAnimationComponent.Rewind("Fire");
                WeaponAnimationComponent["Fire"].speed = 1f;
                WeaponAnimationComponent.CrossFade("Fire", 0.35f, PlayMode.StopSameLayer);
            }
            UpdateAmmoText();
            // The integer Random.Range excludes its upper bound, so the index stays inside
            // fireSound.
            audioSource.PlayOneShot(fireSound[UnityEngine.Random.Range(0, fireSound.Length)]);
        }
    }

    public override void FireHandle()
    {
        // One trigger pull runs the shot algorithm numberBulletPershot times, while Fire takes
        // only one round from the clip.
        for (int i = 0; i < numberBulletPershot; i++)
        {
            shotAlgorithm.FireHandle(this);
        }
        base.FireHandle();
    }

    public override void FireUp()
    {
        // Releasing mid-burst, for example after 1 of 3 shots, lets OnUpdate fire the remaining 2
        // on its own.
        if (burstCounter < burstRate && burstCounter > 0)
        {
            autoCompleteBurstFire = true;
        }
        canFire = true;
        base.FireUp();
    }

    public override void Reload()
    {
        base.Reload();
        if (totalBullet <= 0)
        {
            return;
        }
        PlayAnimReload();
        // Asks for a whole clip, which equals the missing amount when the clip is empty, the case
        // OnUpdate calls this for; EndReload then clamps it to the reserve.
        numberNeedReload = clipSizeBullet;
        StartCoroutine(EndReload());
    }

    public override void ReloadFromUI()
    {
        base.ReloadFromUI();
        if (!reloading && totalBullet > 0 && countBulletCurent < clipSizeBullet)
        {
            reloading = true;
            fireTimer = -reloadTime;
            // Only the missing rounds are requested: clip 5 with 2 left gives 3.
            numberNeedReload = clipSizeBullet - countBulletCurent;
            PlayAnimReload();
            StartCoroutine(EndReload());
        }
    }

    public void PlayAnimReload()
    {
        audioSource.PlayOneShot(reloadSound);
        WeaponAnimationComponent.Play("Reload");
        WeaponAnimationComponent["Reload"].speed = 1f;
    }

    private IEnumerator EndReload()
    {
        // If reloading was cleared during the wait, no ammo is moved.
        yield return new WaitForSeconds(reloadTimeUI);
        if (!reloading)
        {
            StopCoroutine(EndReload());
        }
        else
        {
            // Clearing burst state lets the first shot after the reload open a fresh burst.
            autoCompleteBurstFire = false;
            burstCounter = 0;
            // Clamped to the reserve: a need of 5 with 3 in reserve adds 3 and leaves 0. With
            // infiniteAmmo the reserve is not reduced.
            if (totalBullet < numberNeedReload)
            {
                numberNeedReload = totalBullet;
            }
            countBulletCurent += numberNeedReload;
            if (!infiniteAmmo)
            {
                totalBullet -= numberNeedReload;
            }
            UpdateAmmoText();
            reloading = false;
        }
        yield break;
    }

    public float burstPause;

    public int burstCounter;

    public float burstTimer;

    public bool isSemiFire;

    public bool autoCompleteBurstFire;

    [Header("--------------------------BURST CONFIG FOR AmSniperWeapon--------------------------------- ")]
    public int burstRate = 1;

    public int numberBulletPershot = 1;
}
