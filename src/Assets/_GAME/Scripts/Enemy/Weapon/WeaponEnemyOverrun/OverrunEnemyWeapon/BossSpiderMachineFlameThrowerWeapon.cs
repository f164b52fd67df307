/*
 * Flamethrower weapon that plays a particle effect and damages the player either once or on a
 * repeating timer. Shooting(targetPos) aims the flames and damages only while the player's health
 * position stays within 3 units of that position. Plain Shooting damages unconditionally.
 * ShootThreaten plays the effect without damage, and StopShooting stops the particles and kills
 * the damage loop.
 */
using DG.Tweening;
using UnityEngine;

public class BossSpiderMachineFlameThrowerWeapon : WeaponEnemy
{
    [SerializeField] private ParticleSystem particleShoot;

    [SerializeField] private float rateOfFire;
    private Vector3 playerCurrentCoverPos;
    private bool isShootPos;

    public override void Setup(DataCreateEnemyWeapon dataWeapon)
    {
        base.Setup(dataWeapon);
        particleShoot.Stop();
        isAttacking = false;
        originDamage = realDamage = dataWeapon.damage;
    }

    public override void Shooting()
    {
        isShootPos = false;
        particleShoot.Play();
        MakeDamage();
    }
    public override void Shooting(Vector3 targetPos)
    {
        playerCurrentCoverPos = targetPos;
        isShootPos = true;
        particleShoot.transform.LookAt(targetPos);
        particleShoot.Play();
        MakeDamage();
    }

    public override void ShootThreaten()
    {
        particleShoot.Play();
    }

    public override void StopShooting()
    {
        particleShoot.Stop();

        if (tween != null)
            tween.Kill();
    }

    Tween tween;
    void MakeDamage()
    {
        if (rateOfFire > 0)
        {
            float timeCount = 0;

            // Killing the previous loop keeps repeated Shooting calls from stacking several damage
            // timers.
            if (tween != null)
                tween.Kill();

            // Tweens a throwaway value to 0.5 over `rateOfFire` seconds and loops forever; each
            // completed loop is one damage tick. With `rateOfFire` 0.25 that is four hits a
            // second, and the first hit lands only after one full period.
            tween = DOTween.To(() => timeCount, x => timeCount = x, 0.5f, rateOfFire).SetLoops(-1)
            .OnStepComplete(() =>
            {
                // Rechecked on every tick, so the player stops taking damage once they move more
                // than 3 units from the aimed position, even though the loop keeps running.
                if ((isShootPos && Vector3.Distance(playerCurrentCoverPos, TargetPosition) <= 3f) || !isShootPos)
                {
                    SingletonMono<PlayerControl>.instance.OnTakeDamage(realDamage);
                }
            });

        }
        else
        {
            // With `rateOfFire` zero or negative, a single hit is applied immediately and no loop
            // is started.
            if ((isShootPos && Vector3.Distance(playerCurrentCoverPos, TargetPosition) <= 3f) || !isShootPos)
            {
                SingletonMono<PlayerControl>.instance.OnTakeDamage(realDamage);
            }
        }
    }
}
