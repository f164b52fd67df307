using UnityEngine;

/// <summary>A bullet: it hits at once the first thing along the aim, a tracer shows its way.</summary>
public class RaycastShotAlgorithm : ShotAlgorithm
{
    public float speedTracer = 200f;

    public override void FireHandle(WeaponAbstract weapon)
    {
        RaycastHit hit;
        Vector3 direction;
        Vector3 end;
        if (Aim(weapon, out hit, out direction))
        {
            end = hit.point;
            OnHit(weapon, hit, direction);
        }
        else
        {
            end = weapon.weaponControl.transDirection.position + direction * weapon.range;
        }
        Fly(weapon.tracerPrefab, weapon.transMuzzle.position, end, speedTracer, null);
    }
}
