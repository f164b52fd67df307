/*
 * A WeaponAbstract weapon that runs numberBulletPershot RaycastShotAlgorithm shots per trigger
 * pull, marks itself with isWeaponSniper, and calls OnZoom(false) after each shot. With isPump
 * set, a shot that leaves at least one round starts Rejectshell. Rejectshell calls OnRejectShell
 * and, after timeShot seconds, plays the pump sound and Rejectshell animation. OnUpdate fires
 * while isFire is set and reloading and ready are clear, and reloads on an empty clip. Both reload
 * paths play the Reload clip, cross-fade to Rejectshell 1.73 s later, and refill in EndReload
 * after reloadTimeUI plus 1.73 s.
 */
using UnityEngine;
using System.Collections;
using System;

public class SniperWeapon : WeaponAbstract
    {
        public bool isPump;
        public float timeShot;
        public AudioClip pumpSFX;
        [Header("--------------------------BULLET SPREAD FOR SniperWeapon--------------------------------- ")]
        public int numberBulletPershot = 1;
        public bool isSemiFire;
        public bool autoCompleteBurstFire;
        public int burstCounter;

        public override void StartWeapon(WeaponData weaponLevelData, ConfigWeaponRecord configWeapon, WeaponControl wpc)
        {
            if (prefabProjectile != null)
                CreatePrefabPool(prefabProjectile);

            CreatePrefabPool(prefabImpactEnemy);
            CreatePrefabPool(prefabImpactMetal);
            CreatePrefabPool(prefabImpactDirt);
            CreatePrefabPool(prefabImpactConcrete);
            CreatePrefabPool(prefabImpactShield);
            CreatePrefabPool(tracerPrefab);

            CreatePrefabPool(smokePrefab);
            CreatePrefabPool(shellPrefab);

            shotAlgorithm = new RaycastShotAlgorithm();
            isWeaponSniper = true;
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
                OnZoom(false);
            }
        }

        public override void FireHandle()
        {
            // Each pull runs the shot algorithm numberBulletPershot times, while Fire takes only
            // one round; 5 gives five shots for one round.
            for (int i = 0; i < numberBulletPershot; i++)
            {
                shotAlgorithm.FireHandle(this);
            }

            if (isPump)
            {
                // Fire decrements the clip only after FireHandle returns, so > 1 here means at
                // least one round remains after this shot; the last shot skips the pump sequence.
                if (countBulletCurent > 1)
                {
                    if (this.gameObject.activeSelf)
                    {
                        StopCoroutine("Rejectshell");
                        StartCoroutine("Rejectshell");
                    }
                }
            }
            
            base.FireHandle();
        }

        /// <summary>
        /// isRejectshell stays set from the end of the shot's frame until timeShot + 1.667 s later.
        /// FireHandle restarts this coroutine by name, so a new shot begins the sequence again from
        /// the top.
        /// </summary>
        IEnumerator Rejectshell()
        {
            yield return new WaitForEndOfFrame();
            OnRejectShell();
            isRejectshell = true;
            yield return new WaitForSeconds(timeShot);
            audioSource.PlayOneShot(pumpSFX);
            WeaponAnimationComponent.Rewind("Rejectshell");
            WeaponAnimationComponent["Rejectshell"].speed = 1f;
            WeaponAnimationComponent.CrossFade("Rejectshell", 0.15f);
            yield return new WaitForSeconds(1.667f);
            isRejectshell = false;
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

            PlayAnimReload();
            numberNeedReload = clipSizeBullet;
            StartCoroutine(EndReload());
        }

        public override void ReloadFromUI()
        {
            base.ReloadFromUI();
            // Runs only when not reloading, reserve ammo exists and the clip is not full. It asks
            // for the missing rounds, so a five-round clip with 2 left asks for 3. A negative
            // fireTimer keeps Fire's rate test failing while it stays below actualROF.
            if (!reloading && totalBullet > 0 &&countBulletCurent < clipSizeBullet)
            {
                reloading = true;
                fireTimer = -reloadTime;
                numberNeedReload = clipSizeBullet-countBulletCurent;
                PlayAnimReload();
                StartCoroutine(EndReload());
            }
        }

        /// <summary>
        /// DelayAnimReload's 1.73 s delay matches the extra 1.73 s EndReload waits, so the refill
        /// follows the Rejectshell cross-fade.
        /// </summary>
        public void PlayAnimReload()
        {
            audioSource.PlayOneShot(reloadSound);
            WeaponAnimationComponent.Play("Reload");
            WeaponAnimationComponent["Reload"].speed = 1f;
            StartCoroutine(DelayAnimReload());
        }

        IEnumerator DelayAnimReload()
        {
            yield return new WaitForSeconds(1.73f);
            WeaponAnimationComponent.Rewind("Rejectshell");
            WeaponAnimationComponent["Rejectshell"].speed = 1f;
            WeaponAnimationComponent.CrossFade("Rejectshell", 0.15f);
        }

        private System.Collections.IEnumerator EndReload()
        {
            // The refill comes reloadTimeUI + 1.73 s after the reload starts, so 2 gives 3.73 s;
            // if reloading was cleared meanwhile, nothing is added.
            yield return new WaitForSeconds(reloadTimeUI + 1.73f);
            if (!reloading)
            {
                StopCoroutine(EndReload());
                StopCoroutine(DelayAnimReload());
            }
            else
            {
                autoCompleteBurstFire = false;
                burstCounter = 0;
                // Capped by the reserve, so asking for 3 with 2 left adds 2; infiniteAmmo leaves
                // the reserve untouched.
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
        }
    }
