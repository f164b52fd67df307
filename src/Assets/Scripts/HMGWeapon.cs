/*
 * Runs a burst-fire machine gun that always shoots by raycast and shows up to eight loaded rounds
 * as the lsBullet objects. As the last eight rounds leave the clip, those objects hide one by one.
 * Burst handling matches the trigger-held, burstRate, burstPause and auto-complete pattern in
 * OnUpdate and FireUp. Reloads run as the named coroutine PlayAnimReload. It shows all eight
 * rounds again after 1.13 s and moves ammo into the clip once reloadTime has passed in total,
 * provided reloading is still set.
 */
using System;
using System.Collections;
using UnityEngine;

public class HMGWeapon : WeaponAbstract
{
    public override void StartWeapon(WeaponData weaponLevelData, ConfigWeaponRecord configWeapon, WeaponControl wpc)
    {
        // The projectile pool is created when a prefab is set, but the shot algorithm below is
        // always the raycast one.
        if (prefabProjectile != null)
        {
            CreatePrefabPool(prefabProjectile);
        }
        CreatePrefabPool(prefabImpactEnemy);
        CreatePrefabPool(prefabImpactMetal);
        CreatePrefabPool(prefabImpactDirt);
        CreatePrefabPool(prefabImpactConcrete);
        CreatePrefabPool(prefabImpactShield);
        CreatePrefabPool(tracerPrefab);
        CreatePrefabPool(smokePrefab);
        CreatePrefabPool(shellPrefab);
        shotAlgorithm = new RaycastShotAlgorithm();
        base.StartWeapon(weaponLevelData, configWeapon, wpc);
    }

    public override void OnUpdate()
    {
        // Fire itself checks canFire, so semi-fire still waits for FireUp.
        if (isFire && !reloading && !ready)
        {
            Fire();
        }
        // Once burstRate shots are out, auto-completion ends and the next burst waits until
        // burstTimer reaches burstPause. With the default burstRate of 3, each burst is three
        // shots.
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
            // Completes a burst whose trigger was released early, paced by Fire's timer test.
            Fire();
        }
        if (reloadAutomatically && countBulletCurent <= 0 && !reloading)
        {
            Reload();
        }
        // The base update runs after this class's firing and reload checks.
        base.OnUpdate();
    }

    public void Fire()
    {
        // A negative fireTimer left by ReloadFromUI holds firing back until it reaches actualROF
        // again.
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
            // The integer Random.Range never returns fireSound.Length, so the index is in range.
            audioSource.PlayOneShot(fireSound[UnityEngine.Random.Range(0, fireSound.Length)]);
        }
    }

    public override void FireHandle()
    {
        shotAlgorithm.FireHandle(this);
        // Fire decrements the clip after this call, so the count still includes the round being
        // fired: 8 hides lsBullet[0], 1 hides lsBullet[7], and counts above 8 hide nothing.
        // lsBullet needs at least eight entries.
        if (countBulletCurent <= 8)
        {
            lsBullet[8 - countBulletCurent].gameObject.SetActive(false);
        }
        base.FireHandle();
    }

    public override void FireUp()
    {
        // Released after 1 or 2 of 3 shots, the rest of the burst fires automatically.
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
        // A whole clip is requested; the coroutine clamps it to the reserve.
        numberNeedReload = clipSizeBullet;
        // Stopping by name first keeps a single PlayAnimReload running; the string form only stops
        // coroutines started by name.
        StopCoroutine("PlayAnimReload");
        StartCoroutine("PlayAnimReload");
    }

    public override void ReloadFromUI()
    {
        base.ReloadFromUI();
        if (!reloading && totalBullet > 0 && countBulletCurent < clipSizeBullet)
        {
            reloading = true;
            fireTimer = -reloadTime;
            // Only the missing rounds: a clip of 30 with 12 left asks for 18.
            numberNeedReload = clipSizeBullet - countBulletCurent;
            StopCoroutine("PlayAnimReload");
            StartCoroutine("PlayAnimReload");
        }
    }

    private IEnumerator PlayAnimReload()
    {
        audioSource.PlayOneShot(reloadSound);
        WeaponAnimationComponent.Play("Reload");
        WeaponAnimationComponent["Reload"].speed = 1f;
        // The two waits add up to reloadTime when reloadTime is at least 1.13 s.
        yield return new WaitForSeconds(1.13f);
        // A cleared reloading flag means the reload was dropped: no rounds are shown and no ammo
        // moves.
        if (!reloading)
        {
            StopCoroutine("PlayAnimReload");
        }
        else
        {
            for (int i = 0; i < 8; i++)
            {
                lsBullet[i].gameObject.SetActive(true);
            }
            yield return new WaitForSeconds(reloadTime - 1.13f);
            // Clamped to the reserve, so a need of 18 with 10 in reserve adds 10. infiniteAmmo
            // keeps the reserve as it is.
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

    [Header("--------------------------BURST CONFIG FOR MACHINE GUN--------------------------------- ")]
    public int burstRate = 3;

    public bool isSemiFire;

    public bool autoCompleteBurstFire;

    public Transform[] lsBullet;
}
