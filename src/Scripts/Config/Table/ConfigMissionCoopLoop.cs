/*
 * Defines rows that list tower ids for the co-op loop, plus their table class.
 */
using System;

[Serializable]
public class ConfigMissionCoopLoopRecord
{
    public int id;
    public int tower_id;
}

public class ConfigMissionCoopLoop: BNDataTable<ConfigMissionCoopLoopRecord>
{
    
}
