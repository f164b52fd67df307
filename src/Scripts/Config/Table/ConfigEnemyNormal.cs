/*
 * Holds wave rows for normal enemies, each with a delay, enemy id, path id and fight type.
 */
using System;
using System.Collections.Generic;

[Serializable]
public class ConfigEnemyNormalRecord {
    public int id;
    public int battle_id;
    public int enemy_normal_id;
    public float time_delay;
    public int enemy_id;
    public int path_id;
    public FreeFightType free_fight_type;
}

public class ConfigEnemyNormal : BNDataTable<ConfigEnemyNormalRecord>
{

    /// <summary>
    /// Returns every row matching both the group id and the battle, in table order; the result is
    /// an empty list if none match.
    /// </summary>
    public List<ConfigEnemyNormalRecord> GetListWaveConfig(int _enemyNormalID, int _battleID) {
        return records.FindAll(config => config.enemy_normal_id == _enemyNormalID && config.battle_id == _battleID);
    }
}
