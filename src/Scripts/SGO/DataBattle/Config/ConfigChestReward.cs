/*
 * Row type and table for single chest reward entries with a min/max amount and a percent. The
 * table has no lookups beyond the inherited records.
 */
using System;
using BansheeGz.BGDatabase;

[Serializable]
public class ConfigChestRewardRecord {
    public int id;
    public ObjectType objectType;
    public int object_id;
    public int num_min;
    public int num_max;
    public int random_percent;
}

public class ConfigChestReward : BNDataTable<ConfigChestRewardRecord> {
    
}
