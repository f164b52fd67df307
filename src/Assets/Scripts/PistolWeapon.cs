/*
 * Runs a pistol that shoots by raycast, either single-handed or dual-wielded. With istwohand, each
 * shot swaps side between 1 and -1, mirrors parentEffect along X and plays Fire_R or Fire_L. A
 * single pistol plays Fire, or when zoomed with isPlayAnimZoom off, FireZoom at quarter speed. A
 * reload plays its animation at once, and EndReload moves ammo from reserve to clip after
 * reloadTimeUI seconds, unless reloading was cleared meanwhile.
 */
using System;
using System.Collections;
using PathologicalGames;
using UnityEngine;

public class PistolWeapon : WeaponAbstract
{
    public override void StartWeapon(WeaponData weaponLevelData, ConfigWeaponRecord configWeapon, WeaponControl wpc)
    {
        // The projectile pool exists only when a prefab is set; the shot algorithm is always the
        // raycast one.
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
        // Fire adds the timer, canFire and ammo tests to this per-frame trigger check.
        if (isFire && !reloading && !ready)
        {
            Fire();
        }
        // An empty clip starts a reload by itself when reloadAutomatically is on and none is
        // running.
        if (reloadAutomatically && countBulletCurent <= 0 && !reloading)
        {
            Reload();
        }
        base.OnUpdate();
    }

    public void Fire()
    {
        // fireTimer set to -reloadTime by ReloadFromUI blocks shots until it climbs back to
        // actualROF.
        if (fireTimer >= actualROF && canFire)
        {
            if (countBulletCurent <= 0)
            {
                return;
            }
            FireHandle();
            fireTimer = 0f;
            countBulletCurent--;
            crosshairCurentDrop -= crosshairDropPerShot;
            currentAccuracy -= accuracyDropPerShot;
            // Accuracy never goes below zero; crosshairCurentDrop has no floor here.
            if (currentAccuracy <= 0f)
            {
                currentAccuracy = 0f;
            }
            if (istwohand)
            {
                // side starts at -1, so the first shot turns it to 1 and plays Fire_R with scale
                // (1,1,1), and the second turns it to -1 and plays Fire_L with scale (-1,1,1).
                if (side == 1)
                {
                    side = -1;
                }
                else
                {
                    side = 1;
                }
                // A negative X scale mirrors everything under parentEffect over to the other hand.
                parentEffect.localScale = new Vector3(side, 1f, 1f);
                if (WeaponAnimationComponent != null)
                {
                    string name;
                    if (side == 1)
                    {
                        name = "Fire_R";
                    }
                    else
                    {
                        name = "Fire_L";
                    }
                    WeaponAnimationComponent.Rewind(name);
                    WeaponAnimationComponent[name].speed = 1f;
                    WeaponAnimationComponent.CrossFade(name, 0.15f, PlayMode.StopSameLayer);
                }
            }
            else if (WeaponAnimationComponent != null)
            {
                if (isZoom)
                {
                    // With isPlayAnimZoom on, a zoomed shot plays the normal Fire animation. With
                    // it off, FireZoom plays at quarter speed without a cross-fade.
                    if (isPlayAnimZoom)
                    {
                        WeaponAnimationComponent.Rewind("Fire");
                        WeaponAnimationComponent["Fire"].speed = 1f;
                        WeaponAnimationComponent.CrossFade("Fire", 0.35f, PlayMode.StopSameLayer);
                    }
                    else
                    {
                        WeaponAnimationComponent["FireZoom"].speed = 0.25f;
                        WeaponAnimationComponent.Play("FireZoom");
                    }
                }
                else
                {
                    WeaponAnimationComponent.Rewind("Fire");
                    WeaponAnimationComponent["Fire"].speed = 1f;
                    WeaponAnimationComponent.CrossFade("Fire", 0.35f, PlayMode.StopSameLayer);
                }
            }
            UpdateAmmoText();
            // The integer Random.Range excludes fireSound.Length, keeping the index valid.
            audioSource.PlayOneShot(fireSound[UnityEngine.Random.Range(0, fireSound.Length)]);
        }
    }

    public override void FireHandle()
    {
        shotAlgorithm.FireHandle(this);
        base.FireHandle();
    }

    public override void FireUp()
    {
        // Re-arms firing on trigger release; Fire never clears canFire in this class.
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
        // A whole clip is requested here, clamped to the reserve in EndReload.
        numberNeedReload = clipSizeBullet;
        PlayAnimReload();
        StartCoroutine(EndReload());
    }

    public override void ReloadFromUI()
    {
        base.ReloadFromUI();
        if (!reloading && totalBullet > 0 && countBulletCurent < clipSizeBullet)
        {
            reloading = true;
            fireTimer = -reloadTime;
            // Only the missing rounds: clip 12 with 5 left asks for 7.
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
        // Ammo moves only if reloading is still set after reloadTimeUI seconds.
        yield return new WaitForSeconds(reloadTimeUI);
        if (!reloading)
        {
            StopCoroutine(EndReload());
        }
        else
        {
            // A need of 7 with 4 in reserve adds 4. With infiniteAmmo the reserve stays as it is.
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

    [Header("--------------------------CONFIG FOR PISTOL GUN--------------------------------- ")]
    public Transform parentEffect;

    public bool istwohand;

    /// <summary>
    /// Starting at -1 makes the first two-handed shot come from the right side.
    /// </summary>
    public int side = -1;

    public bool isPlayAnimZoom = true;
}
