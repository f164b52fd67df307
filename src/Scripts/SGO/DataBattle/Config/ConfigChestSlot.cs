/*
 * Row type and table that map a chest slot to a reward group and a default index.
 */
using System;
using BansheeGz.BGDatabase;

[Serializable]
public class ConfigChestSlotRecord {
    public int id;
    public int group_reward_id;
    public int index_default;
}

public class ConfigChestSlot : BNDataTable<ConfigChestSlotRecord> {
}
