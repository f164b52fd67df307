/*
 * Defines one row of the kill-enemy quest table and its table class. Besides the kill count, a row
 * can target an enemy type and id. Boolean flags add further conditions: single play, headshot,
 * grenade, and double, triple or ultra kill.
 */
using System;

[Serializable]
public class ConfigQuestKillEnemyRecord
{
    public int id;
    public string quest_name;
    public string description;
    public int num_kill;
    public EnemyTypeEnum enemy_type;
    public int enemy_id;
    public bool isOneTimePlay;
    public bool is_headshot;
    public bool is_grenade;
    public bool isDoubleKill;
    public bool isTripleKill;
    public bool isUltraKill;
}

public class ConfigQuestKillEnemy : BNDataTable<ConfigQuestKillEnemyRecord>
{
    
}
