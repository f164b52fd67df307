/*
 * Holds free-mode point rows with a risk range for each battle. GetListConfig returns every point
 * of one battle.
 */
using System;
using System.Collections.Generic;

[Serializable]
public class ConfigPointFreeModeRecord
{
    public int id;
    public int battle_id;
    public int point_id;
    public int risk_min;
    public int risk_max;
}

public class ConfigPointFreeMode : BNDataTable<ConfigPointFreeModeRecord>
{
    public List<ConfigPointFreeModeRecord> GetListConfig(int battleID)
    {
        return records.FindAll(config => config.battle_id == battleID);
    }
}
