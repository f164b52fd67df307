/*
 * Runs a revolver whose reload inserts rounds one at a time and can be cut short by pulling the
 * trigger. ReloadOneByOne plays a start animation and ejects spent shells as pooled objects at
 * each chamber. It then loads one round per timeRloadOne, moving it from reserve to clip and
 * showing that chamber in parentSells. If the trigger is held mid-reload with at least one round
 * loaded, OnUpdate starts StopReloadAndFire. That coroutine cancels the loading, plays the closing
 * animation, clears reloading and fires at once. OnUpdate and both coroutines share the ready,
 * reloading and IsStopReload flags.
 */
using System;
using System.Collections;
using PathologicalGames;
using UnityEngine;

public class RevolverWeapon : WeaponAbstract
{
    public override void StartWeapon(WeaponData weaponLevelData, ConfigWeaponRecord configWeapon, WeaponControl wpc)
    {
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
        // Interrupt case: trigger held, reload running and something to shoot. StopReloadAndFire
        // sets ready, so this branch is not re-entered every frame while it waits.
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
            // An empty clip starts a reload when reloadAutomatically is on and no reload is
            // running.
            if (reloadAutomatically && countBulletCurent <= 0 && !reloading)
            {
                Reload();
            }
            // Any leftover one-by-one reload is stopped once reloading is cleared.
            if (!reloading)
            {
                StopCoroutine("ReloadOneByOne");
            }
        }
        base.OnUpdate();
    }

    public void Fire()
    {
        // A negative fireTimer from ReloadFromUI holds fire until it reaches actualROF.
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
                    // With isPlayAnimZoom on, zoomed shots use the normal Fire animation;
                    // otherwise FireZoom plays at quarter speed.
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
        // A whole clip is requested; ReloadOneByOne clamps it to the reserve after its first wait.
        numberNeedReload = clipSizeBullet;
        // Named start and stop keep a single ReloadOneByOne running.
        StopCoroutine("ReloadOneByOne");
        StartCoroutine("ReloadOneByOne");
    }

    public override void ReloadFromUI()
    {
        base.ReloadFromUI();
        if (!reloading && totalBullet > 0 && countBulletCurent < clipSizeBullet)
        {
            reloading = true;
            fireTimer = -reloadTime;
            // Only the missing rounds: 6 chambers with 2 left asks for 4.
            numberNeedReload = clipSizeBullet - countBulletCurent;
            StopCoroutine("ReloadOneByOne");
            StartCoroutine("ReloadOneByOne");
        }
    }

    private IEnumerator ReloadOneByOne()
    {
        IsStopReload = false;
        audioSource.PlayOneShot(reloadStartSFX);
        WeaponAnimationComponent.Rewind("ReloadStart");
        WeaponAnimationComponent["ReloadStart"].speed = 1f;
        WeaponAnimationComponent.CrossFade("ReloadStart", 0.15f, PlayMode.StopSameLayer);
        yield return new WaitForSeconds(0.5f);
        // Clamped after the opening wait: a need of 4 with 3 in reserve loads 3.
        if (totalBullet < numberNeedReload)
        {
            numberNeedReload = totalBullet;
        }
        // Every chamber to be refilled is shown, then hidden as a shell is spawned in its place.
        // Each shell is pushed backwards along its own forward axis at a random speed between
        // minEjectForce and maxEjectForce and despawned after 1 s. parentSells must hold at least
        // numberNeedReload entries.
        for (int i = 0; i < numberNeedReload; i++)
        {
            parentSells[i].gameObject.SetActive(true);
        }
        for (int j = 0; j < numberNeedReload; j++)
        {
            parentSells[j].gameObject.SetActive(false);
            Transform ejectSmok = PoolManager.Pools["PoolBulletPlayer"].Spawn(shellPrefab.name);
            ejectSmok.position = parentSells[j].position;
            ejectSmok.rotation = parentSells[j].rotation;
            ejectSmok.GetComponent<Rigidbody>().velocity = -ejectSmok.transform.forward * UnityEngine.Random.Range(minEjectForce, maxEjectForce);
            PoolManager.Pools["PoolBulletPlayer"].Despawn(ejectSmok, 1f);
        }
        // With the default timeRloadStart of 2, this waits 1.15 s, so loading begins 1.65 s after
        // the reload starts.
        yield return new WaitForSeconds(timeRloadStart - 0.85f);
        int k = numberNeedReload;
        // Counts down, so with 3 to load, chambers 2, 1 and 0 are shown in that order.
        // IsStopReload is checked before each round.
        while (k > 0 && !IsStopReload)
        {
            audioSource.PlayOneShot(reloadOneSFX);
            WeaponAnimationComponent.Rewind("ReloadOne");
            WeaponAnimationComponent["ReloadOne"].speed = 1f;
            WeaponAnimationComponent.CrossFade("ReloadOne", 0.15f, PlayMode.StopSameLayer);
            yield return new WaitForSeconds(timeRloadOne);
            // The reserve falls one round at a time, so a reload stopped after 2 of 4 rounds takes
            // only 2 from the reserve.
            if (!infiniteAmmo)
            {
                totalBullet--;
            }
            countBulletCurent++;
            parentSells[k - 1].gameObject.SetActive(true);
            UpdateAmmoText();
            k--;
        }
        // A stopped reload clears reloading at once; a finished one plays ReloadLast and clears it
        // after timeRloadLast.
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
        // ready blocks OnUpdate's fire, reload and interrupt paths until the closing animation is
        // over. audioSource.Stop cuts off any reload sound still playing.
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
        // Setting fireTimer to actualROF lets Fire's rate test pass at once; canFire and a loaded
        // round are still required.
        fireTimer = actualROF;
        Fire();
        // If the shot emptied the clip, the automatic reload starts right away.
        if (reloadAutomatically && countBulletCurent <= 0 && !reloading)
        {
            Reload();
        }
        yield break;
    }

    [Header("--------------------------CONFIG FOR PISTOL GUN--------------------------------- ")]
    public Transform[] parentSells;

    public AudioClip reloadStartSFX;

    public AudioClip reloadOneSFX;

    /// <summary>
    /// Set by StopReloadAndFire to end the loading loop; cleared whenever ReloadOneByOne starts.
    /// </summary>
    private bool IsStopReload;

    public float timeRloadStart = 2f;

    public float timeRloadOne = 2f;

    public float timeRloadLast = 2f;

    public bool isPlayAnimZoom = true;
}
