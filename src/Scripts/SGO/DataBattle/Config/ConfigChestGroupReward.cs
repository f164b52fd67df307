/*
 * Rows that link reward groups to random settings and percentages.
 */
using System;
using System.Collections.Generic;
using BansheeGz.BGDatabase;

[Serializable]
public class ConfigChestGroupRewardRecord {
    public int id;
    public int group_reward_id;
    public int random_percent;
    public bool is_group_default;
    public RandomType random_type;
    public int random_detail_group_id;
}

public class ConfigChestGroupReward : BNDataTable<ConfigChestGroupRewardRecord> {
    /// <summary>
    /// Returns every row of one reward group.
    /// </summary>
    public List<ConfigChestGroupRewardRecord> GetListConfig(int gorupRewardID){
        return records.FindAll(config => config.group_reward_id == gorupRewardID);
    }

    public ConfigChestGroupRewardRecord GetConfigDefault(){
        // Returns the first row flagged is_group_default, or null when none is flagged. If several
        // are flagged, the earliest one wins.
        return records.Find(config => config.is_group_default);
    }
}
