/*
 * Details of one enemy death, read by the mission's death handler.
 */
using UnityEngine;

public class EnemyDieParam
{
    public EnemyTypeEnum enemyType;
    public int enemyID;
    public bool isHeadShot;
    public bool isKillByGrenade;
    public Transform enemyTran;
    public int idWeapon;
}
