/*
 * Runs a shotgun that fires numberBulletPershot raycast pellets per shot and can play a pump
 * animation after shots. It reloads either all at once, with ammo arriving after reloadTimeUI in
 * EndReload, or shell by shell in ReloadOneByOne, chosen by isReloadOneByOne. Holding the trigger
 * during a reload with at least one shell loaded makes OnUpdate start StopReloadAndFire. That
 * coroutine cancels loading, plays the closing animation and fires straight away. bulletObject is
 * shown while shells go in and hidden when loading ends or is interrupted.
 */
using System;
using System.Collections;
using PathologicalGames;
using UnityEngine;

public class ShotGunWeapon : WeaponAbstract
{
    public override void StartWeapon(WeaponData weaponLevelData, ConfigWeaponRecord configWeapon, WeaponControl wpc)
    {
        // The projectile pool exists only with a prefab; shots always use the raycast algorithm.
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
        // Interrupt case: trigger held during a reload with a shell to fire. The !ready test keeps
        // StopReloadAndFire from restarting every frame while it waits.
        if (isFire && reloading && countBulletCurent > 0 && !ready)
        {
            StopCoroutine("StopReloadAndFire");
            StartCoroutine("StopReloadAndFire");
        }
        else
        {
            if (isFire && !reloading && !ready)
            {
                Fire();
            }
            if (reloadAutomatically && countBulletCurent <= 0 && !reloading)
            {
                Reload();
            }
            if (!reloading)
            {
                StopCoroutine("ReloadOneByOne");
            }
        }
        // These checks run after the block above whichever branch it took. Fire resets fireTimer
        // to 0, so a second call in the same frame fails its rate test when actualROF is above
        // zero.
        if (isFire && !reloading && !ready)
        {
            Fire();
        }
        if (reloadAutomatically && countBulletCurent <= 0 && !reloading)
        {
            Reload();
        }
        if (!reloading)
        {
            StopCoroutine("ReloadOneByOne");
        }
        base.OnUpdate();
    }

    public void Fire()
    {
        // A negative fireTimer from ReloadFromUI delays the first shot until it reaches actualROF.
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
            if (currentAccuracy <= 0f)
            {
                currentAccuracy = 0f;
            }
            if (WeaponAnimationComponent != null)
            {
                if (isZoom)
                {
                    // When zoomed, isPlayAnimZoom picks the normal Fire animation; otherwise
                    // FireZoom plays, here at full speed and cross-faded.
                    if (isPlayAnimZoom)
                    {
                        WeaponAnimationComponent.Rewind("Fire");
                        WeaponAnimationComponent["Fire"].speed = 1f;
                        WeaponAnimationComponent.CrossFade("Fire", 0.35f, PlayMode.StopSameLayer);
                    }
                    else
                    {
                        WeaponAnimationComponent.Rewind("FireZoom");
                        WeaponAnimationComponent["FireZoom"].speed = 1f;
                        WeaponAnimationComponent.CrossFade("FireZoom", 0.35f, PlayMode.StopSameLayer);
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
            // The integer Random.Range keeps the index below fireSound.Length.
            audioSource.PlayOneShot(fireSound[UnityEngine.Random.Range(0, fireSound.Length)]);
        }
    }

    public override void FireHandle()
    {
        // With the default 9, the raycast algorithm runs nine times per trigger pull, while Fire
        // takes one round from the clip.
        for (int i = 0; i < numberBulletPershot; i++)
        {
            shotAlgorithm.FireHandle(this);
        }
        // The count still includes this shot's round, so a count of 2 pumps and the last round (1)
        // does not. The activeSelf test is needed because StartCoroutine fails on an inactive
        // GameObject.
        if (isPump && countBulletCurent > 1 && base.gameObject.activeSelf)
        {
            StartCoroutine(Pump());
        }
        base.FireHandle();
    }

    private IEnumerator Pump()
    {
        // The pump starts a third of a second after the shot.
        yield return new WaitForSeconds(0.333f);
        audioSource.PlayOneShot(pumpSFX);
        WeaponAnimationComponent.Play("Pump");
        WeaponAnimationComponent["Pump"].speed = 1f;
        yield break;
    }

    public override void FireUp()
    {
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
        // A whole clip is requested; both reload paths clamp it to the reserve.
        numberNeedReload = clipSizeBullet;
        if (!isReloadOneByOne)
        {
            PlayAnimReload();
            StartCoroutine(EndReload());
        }
        else if (base.gameObject.activeSelf)
        {
            StopCoroutine("ReloadOneByOne");
            StartCoroutine("ReloadOneByOne");
        }
    }

    public override void ReloadFromUI()
    {
        base.ReloadFromUI();
        if (!reloading && totalBullet > 0 && countBulletCurent < clipSizeBullet)
        {
            reloading = true;
            fireTimer = -reloadTime;
            // Only the missing shells: clip 8 with 3 left asks for 5.
            numberNeedReload = clipSizeBullet - countBulletCurent;
            if (!isReloadOneByOne)
            {
                PlayAnimReload();
                StartCoroutine(EndReload());
            }
            else
            {
                StopCoroutine("ReloadOneByOne");
                StartCoroutine("ReloadOneByOne");
            }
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
        // If reloading was cleared during the wait, no ammo moves.
        yield return new WaitForSeconds(reloadTimeUI);
        if (!reloading)
        {
            StopCoroutine(EndReload());
        }
        else
        {
            // A need of 5 with 2 in reserve adds 2. infiniteAmmo leaves the reserve untouched.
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

    private IEnumerator ReloadOneByOne()
    {
        IsStopReload = false;
        WeaponAnimationComponent.Rewind("ReloadStart");
        WeaponAnimationComponent["ReloadStart"].speed = 1f;
        WeaponAnimationComponent.CrossFade("ReloadStart", 0.15f, PlayMode.StopSameLayer);
        // Waits the full timeRloadStart before the first shell goes in.
        yield return new WaitForSeconds(timeRloadStart);
        if (bulletObject != null)
        {
            bulletObject.SetActive(true);
        }
        // Clamped after the opening wait, so a need of 5 with 3 in reserve loads 3 shells.
        if (totalBullet < numberNeedReload)
        {
            numberNeedReload = totalBullet;
        }
        // IsStopReload is checked before each shell, so the loop ends early once StopReloadAndFire
        // sets it.
        for (int i = 0; i < numberNeedReload && !IsStopReload; i++)
        {
            audioSource.PlayOneShot(reloadOneSFX);
            WeaponAnimationComponent.Rewind("ReloadOne");
            WeaponAnimationComponent["ReloadOne"].speed = 1f;
            WeaponAnimationComponent.CrossFade("ReloadOne", 0.15f, PlayMode.StopSameLayer);
            yield return new WaitForSeconds(timeRloadOne);
            // Each shell moves one round from reserve to clip, so an interrupted reload keeps what
            // it has already loaded.
            countBulletCurent++;
            if (!infiniteAmmo)
            {
                totalBullet--;
            }
            UpdateAmmoText();
        }
        if (bulletObject != null)
        {
            bulletObject.SetActive(false);
        }
        // A stopped reload clears reloading at once; a completed one plays ReloadLast and clears
        // it after timeRloadLast.
        if (IsStopReload)
        {
            reloading = false;
        }
        else
        {
            audioSource.PlayOneShot(reloadSound);
            WeaponAnimationComponent.Play("ReloadLast");
            WeaponAnimationComponent["ReloadLast"].speed = 1f;
            yield return new WaitForSeconds(timeRloadLast);
            reloading = false;
        }
        yield break;
    }

    private IEnumerator StopReloadAndFire()
    {
        // Hidden here because stopping ReloadOneByOne skips its own hide step.
        if (bulletObject != null)
        {
            bulletObject.SetActive(false);
        }
        // ready keeps OnUpdate's interrupt branch and its Fire calls idle until the closing
        // animation ends.
        ready = true;
        StopCoroutine("ReloadOneByOne");
        audioSource.Stop();
        audioSource.PlayOneShot(reloadSound);
        WeaponAnimationComponent.Play("ReloadLast");
        WeaponAnimationComponent["ReloadLast"].speed = 1f;
        yield return new WaitForSeconds(timeRloadLast);
        ready = false;
        IsStopReload = true;
        reloading = false;
        // fireTimer at actualROF lets Fire's rate test pass at once; a loaded shell and canFire
        // are still needed.
        fireTimer = actualROF;
        Fire();
        // If that shot emptied the clip, the automatic reload begins immediately.
        if (reloadAutomatically && countBulletCurent <= 0 && !reloading)
        {
            Reload();
        }
        yield break;
    }

    /// <summary>
    /// Selects the shell-by-shell reload over the all-at-once one.
    /// </summary>
    public bool isReloadOneByOne;

    public AudioClip reloadOneSFX;

    public bool isPump;

    public AudioClip pumpSFX;

    /// <summary>
    /// Set by StopReloadAndFire and cleared whenever ReloadOneByOne starts.
    /// </summary>
    private bool IsStopReload;

    public GameObject bulletObject;

    /// <summary>
    /// Pellets per trigger pull; each trigger pull still costs one round.
    /// </summary>
    [Header("--------------------------BULLET SPREAD FOR SHOT GUN--------------------------------- ")]
    public int numberBulletPershot = 9;

    public float timeRloadStart = 2f;

    public float timeRloadOne = 2f;

    public float timeRloadLast = 2f;

    public bool isPlayAnimZoom = true;
}
