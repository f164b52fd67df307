/*
 * Holds hp and damage rows per enemy and level. GetConfig returns the first row matching both ids,
 * or null when no row matches.
 */
using System;

[Serializable]
public class ConfigEnemyLevelRecord
{
    public int id;
    public int enemy_id;
    public int enemy_level_id;
    public int hp;
    public int damage;
    public int damage_grenade;
}

public class ConfigEnemyLevel : BNDataTable<ConfigEnemyLevelRecord>
{
    public ConfigEnemyLevelRecord GetConfig(int enemyID, int enemyLevelID)
    {
        return records.Find(config => config.enemy_id == enemyID && config.enemy_level_id == enemyLevelID);
    }
}
