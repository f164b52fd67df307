/*
 * Holds inspector references to a soldier skin's anchor, gun and grenade thrower.
 */
using UnityEngine;
using RootMotion.FinalIK;

public class SoldierSkinConfig : MonoBehaviour
{
    public Transform transAnchorHub;
    public WeaponEnemy weaponGun;
    public EnemyThrowGrenade weaponGrenade;
}
