using System;
using BansheeGz.BGDatabase;

//--------BOSS-------
[Serializable]
public class ConfigBossAroundLevelRecord{
    public int id;
    public int boss_around_id;
    public int level_id;    
    public int hp;
    public int damage ;
    public int damage_rpg ;
}

public class ConfigBossAroundLevel : BNDataTable<ConfigBossAroundLevelRecord> {
    /// <summary>
    /// Returns the first row that matches both the boss and the level, or null when no row matches.
    /// </summary>
    public ConfigBossAroundLevelRecord GetConfigLevel(int bossID, int levelID){
        return records.Find(config => config.boss_around_id == bossID && config.level_id == levelID);
    }
}
