/*
 * Pairs an id and boss type with an SWS path and its current enemy.
 */
using UnityEngine;
using SWS;

public class PathMovement : MonoBehaviour
{
    public int id;
    public BossType bossType;
    public PathManager pathContainer;
    public EnemyControl currentEnemy;
}
