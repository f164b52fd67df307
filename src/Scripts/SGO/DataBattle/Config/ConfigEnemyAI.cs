/*
 * Row type for enemy AI tuning, tied to an enemy and an AI id. It holds an attack priority and
 * min/max bounds for fire timing, grenade timing and attack range.
 */
using System;
using BansheeGz.BGDatabase;

[Serializable]
public class ConfigEnemyAIRecord{
    public int id;
    public int enemy_id;
    public int enemy_ai_id;
    public PriorityAttack priority_attack;
    public float time_random_fire_min;
    public float time_random_fire_max;
    public float time_random_grenade_min;
    public float time_random_grenade_max;
    public float range_attack_min;
    public float range_attack_max;
}
