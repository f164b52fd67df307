/*
 * A single-shot WeaponAbstract weapon that hands each shot to a CreateBulletShotAlgorithm and
 * hides rpgBulletShow when it fires. OnUpdate fires while isFire is set and reloading and ready
 * are clear, and starts a reload when the clip is empty. Both reload paths run the PlayAnimReload
 * coroutine, which shows rpgBulletShow again partway through. After reloadTime seconds it moves
 * rounds from totalBullet into the clip and clears reloading.
 */
using UnityEngine;
using System.Collections;
using System;

public class RPGWeapon : WeaponAbstract
{
        [Header("--------------------------CONFIG FOR RPG--------------------------------- ")]
        public GameObject rpgBulletShow;
        public override void StartWeapon(WeaponData weaponLevelData, ConfigWeaponRecord configWeapon, WeaponControl wpc)
        {
            CreatePrefabPool(prefabProjectile);

            CreatePrefabPool(smokePrefab);
            
            CreatePrefabPool(prefabImpactEnemy);
            CreatePrefabPool(prefabImpactShield);
            

            shotAlgorithm = new CreateBulletShotAlgorithm();

            base.StartWeapon(weaponLevelData, configWeapon, wpc);
        }

        public override void OnUpdate()
        {
            if (isFire && !reloading && !ready)
            {
                Fire();
            }

            if (reloadAutomatically && countBulletCurent <= 0 && !reloading)
            {
                Reload();
            }
            base.OnUpdate();
        }

        public void Fire()
        {
            if (fireTimer >= actualROF && canFire)
            {
                if (countBulletCurent <= 0)
                {
                    return;
                }

                FireHandle();
                fireTimer = 0;

                countBulletCurent--;
                crosshairCurentDrop -= crosshairDropPerShot;
                currentAccuracy -= accuracyDropPerShot;
                if (currentAccuracy <= 0)
                    currentAccuracy = 0;

                if (WeaponAnimationComponent != null)
                {
                    WeaponAnimationComponent.Rewind("Fire");
                    WeaponAnimationComponent["Fire"].speed = 1f;
                    WeaponAnimationComponent.CrossFade("Fire", 0.35f);
                }
                UpdateAmmoText();
                audioSource.PlayOneShot(fireSound[UnityEngine.Random.Range(0, fireSound.Length)]);
            }
        }
        public override void FireHandle()
        {
            // Hidden before the shot is created; PlayAnimReload shows it again 0.5 s into a
            // reload.
            rpgBulletShow.SetActive(false);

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
            numberNeedReload = clipSizeBullet;
            // Restarting by name stops any reload coroutine already running, so two refills cannot
            // both add rounds.
            StopCoroutine("PlayAnimReload");
            StartCoroutine("PlayAnimReload");
        }

        public override void ReloadFromUI()
        {
            base.ReloadFromUI();
            if (totalBullet <= 0)
            {
                return;
            }

            // Refills only the missing rounds, so a one-round clip that is empty asks for 1.
            numberNeedReload = clipSizeBullet-countBulletCurent;
            StopCoroutine("PlayAnimReload");
            StartCoroutine("PlayAnimReload");
        }

        /// <summary>
        /// Plays the reload sound and a 0.5 s cross-fade, shows the round after 0.5 s, and refills
        /// once reloadTime has passed in total. With reloadTime below 0.5, the second wait is
        /// non-positive, so the round appears and the refill happens almost together.
        /// </summary>
        IEnumerator PlayAnimReload()
        {
            audioSource.PlayOneShot(reloadSound);
            WeaponAnimationComponent.Rewind("Reload");
            WeaponAnimationComponent["Reload"].speed = 1f;
            WeaponAnimationComponent.CrossFade("Reload", 0.5f);
            yield return new WaitForSeconds(0.5f);
            rpgBulletShow.SetActive(true);
            yield return new WaitForSeconds(reloadTime - 0.5f);

            // The refill is capped by the reserve, so needing 1 with 0 left adds 0; infiniteAmmo
            // skips spending the reserve.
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

        public void EndReload()
        {
            
        }
    }
