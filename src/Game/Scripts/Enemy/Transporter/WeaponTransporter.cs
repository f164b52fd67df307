/*
 * Aims and fires a transporter's mounted guns. Setup finds the camera tagged MainCamera as the aim
 * target and passes the same weapon data to whichever of the normal gun and RPG are assigned.
 * LateUpdate then turns the normal gun toward that camera every frame. Attack routes a shot type
 * to the matching weapon, and missing weapons are skipped.
 */
using UnityEngine;

public class WeaponTransporter : MonoBehaviour
{
    [SerializeField]
    private Transform transNormalGun;
    [SerializeField]
    private WeaponEnemyNormal weaponNormal;

    [SerializeField]
    private WeaponEnemyRPG weaponRPG;

    private Transform target;

    [SerializeField]
    private float multiplyLerp = 1;
    public bool IsAttacking { get { return weaponNormal.isAttacking; } }

    private void Awake()
    {

    }

    /// <summary>
    /// Runs after Update, so the gun points at where the camera ends up this frame; before Setup
    /// there is no target and the gun is left alone.
    /// </summary>
    private void LateUpdate()
    {
        if (target != null)
        {
            transNormalGun.LookAt(target.position);
        }
    }

    public void Setup(DataCreateEnemyWeapon dataCreateWeapon)
    {
        target = GameObject.FindGameObjectWithTag("MainCamera").transform;
        if (weaponNormal)
            weaponNormal.Setup(dataCreateWeapon);
        if (weaponRPG)
            weaponRPG.Setup(dataCreateWeapon);
    }

    /// <summary>
    /// Shot types other than Bullet and RPG do nothing.
    /// </summary>
    public void Attack(EnemyShootType attackType)
    {
        switch (attackType)
        {
            case EnemyShootType.Bullet:
                AttackNormal();
                break;
            case EnemyShootType.RPG:
                AttackRPG();
                break;
        }
    }

    private void AttackNormal()
    {
        if (weaponNormal)
            weaponNormal.Shooting();
    }

    /// <summary>
    /// The RPG is fired at the player's position as it is at this call, not at the camera target
    /// the normal gun follows.
    /// </summary>
    public void AttackRPG()
    {
        if (!weaponRPG)
            return;
        weaponRPG.Shooting(PlayerControl.instance.GetPlayerPosHealth());
    }

    /// <summary>
    /// Only the normal gun is stopped; the RPG is not sent a stop call.
    /// </summary>
    public void StopAttack()
    {
        if (weaponNormal)
            weaponNormal.StopShooting();
    }
}
