/*
 * A rapid-fire WeaponAbstract weapon that hands each shot to a RaycastShotAlgorithm, fires at most
 * burstRate shots per burst, and spins a barrel model while the trigger is down. OnUpdate fires
 * while isFire is set and reloading and ready are clear. It also finishes a burst that was
 * released early, pauses after a full burst, and starts a reload on an empty clip. EndReload moves
 * rounds from totalBullet into the clip reloadTimeUI seconds after a reload starts.
 */
using System;
using System.Collections;
using UnityEngine;

public class MiniGunWeapon : WeaponAbstract
{
        [Header("--------------------------BURST CONFIG FOR MACHINE GUN--------------------------------- ")]
        public int burstRate = 3;

        public float burstPause;
        public int burstCounter;
        public float burstTimer;
        public bool isSemiFire;
        public bool autoCompleteBurstFire;
        public Transform barrelsGun;
        public AudioSource barrelsGunSound;
        private float zAngle;
        private bool isRoll;
        private float zAngleBuffer = 5f;
        
        public override void StartWeapon(WeaponData weaponLevelData, ConfigWeaponRecord configWeapon, WeaponControl wpc)
        {
            zAngle = barrelsGun.localEulerAngles.z;
            if(prefabProjectile!=null)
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
            base.StartWeapon(weaponLevelData, configWeapon, wpc);
        }
        
        public override void OnUpdate()
        {
            if (isFire && !reloading && !ready)
            {
                Fire();
            }

            // After burstRate shots, autoCompleteBurstFire is cleared and burstTimer accumulates
            // Time.deltaTime. With burstRate 3 and burstPause 0.5, that is three shots, then Fire
            // is refused until 0.5 s has summed, then the counter resets.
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
                // A burst cut short by FireUp keeps firing here, still under Fire's rate gate,
                // until burstRate is reached or the clip is empty.
                Fire();
            }

            if (reloadAutomatically && countBulletCurent <= 0 && !reloading)
            {
                Reload();
            }

            // Each call turns the barrel by zAngleBuffer degrees: 3 after FireDown, shrinking by
            // 0.2 every 0.05 s after FireUp.
            if (isRoll)
            {
                zAngle -= zAngleBuffer;
                barrelsGun.localRotation = Quaternion.Euler(0, 0, zAngle);
            }
            base.OnUpdate();
        }

        public void Fire()
        {
            if (fireTimer >= actualROF && burstCounter < burstRate && canFire)
            {
                if (countBulletCurent <= 0)
                {
                    return;
                }
                FireHandle();
                fireTimer = 0;

                burstCounter++;
                countBulletCurent--;
                crosshairCurentDrop -= crosshairDropPerShot;
                currentAccuracy -= accuracyDropPerShot;
                if (currentAccuracy <= 0)
                    currentAccuracy = 0;

                if (isSemiFire)
                {
                    canFire = false;
                }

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
            shotAlgorithm.FireHandle(this);

            base.FireHandle();
        }

        public override void FireUp()
        {
            // Releasing after 1 to burstRate-1 shots of a burst sets autoCompleteBurstFire, so
            // OnUpdate finishes the burst.
            if (burstCounter < burstRate && burstCounter > 0)
            {
                autoCompleteBurstFire = true;
            }

            // Unity does not start coroutines on an inactive object. Stopping first restarts the
            // wind-down instead of running two at once.
            if (this.gameObject.activeSelf)
            {
                StopCoroutine("BarrelRollStop");
                StartCoroutine("BarrelRollStop");
            }
            canFire = true;
            base.FireUp();
        }

        public override void FireDown()
        {
            StopCoroutine("BarrelRollStop");
            barrelsGunSound.Play();
            isRoll = true;
            zAngleBuffer = 3f;
            barrelsGunSound.volume = 1f;
            base.FireDown();
        }

        /// <summary>
        /// Each 0.05 s step lowers the spin by 0.2 and the volume by 0.05. From 3 that is about 15
        /// steps, or 0.75 s, leaving the volume near 0.25 when the sound stops.
        /// </summary>
        IEnumerator BarrelRollStop()
        {
            while (zAngleBuffer > 0)
            {
                yield return new WaitForSeconds(0.05f);
                zAngleBuffer -= 0.2f;
                barrelsGunSound.volume -= 0.05f;
            }
            barrelsGunSound.Stop();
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
            // Runs only when not already reloading, reserve ammo exists and the clip is not full.
            // It asks for just the missing rounds, so a 30-round clip with 12 left asks for 18. A
            // negative fireTimer keeps Fire's rate test failing while it stays below actualROF.
            if (!reloading && totalBullet > 0 && countBulletCurent < clipSizeBullet)
            {
                reloading = true;
                fireTimer = -reloadTime;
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

        private System.Collections.IEnumerator EndReload()
        {
            // If reloading was cleared during the wait, nothing is added. Otherwise burst state
            // resets and the clip gains numberNeedReload, capped at totalBullet: needing 18 with
            // 10 in reserve adds 10, and infiniteAmmo leaves the reserve unchanged.
            yield return new WaitForSeconds(reloadTimeUI);
            if (!reloading)
                StopCoroutine(EndReload());
            else
            {
                autoCompleteBurstFire = false;
                burstCounter = 0;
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
