using UnityEngine;

/// <summary>A projectile (rocket): it flies from the muzzle along the aim and hits what it meets when it gets there.</summary>
public class CreateBulletShotAlgorithm : ShotAlgorithm
{
    public float speedProjectile = 40f;

    public override void FireHandle(WeaponAbstract weapon)
    {
        RaycastHit hit;
        Vector3 direction;
        bool isHit = Aim(weapon, out hit, out direction);
        Vector3 end = isHit ? hit.point : weapon.weaponControl.transDirection.position + direction * weapon.range;
        Fly(weapon.prefabProjectile, weapon.transMuzzle.position, end, speedProjectile, () =>
        {
            if (isHit && hit.collider != null)
            {
                OnHit(weapon, hit, direction);
            }
        });
    }
}
