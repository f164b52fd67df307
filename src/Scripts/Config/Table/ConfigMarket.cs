/*
 * Holds market rows, each linked to a random type and a random detail group. GetListConfig returns
 * every row in one group.
 */
using System;
using System.Collections.Generic;

[Serializable]
public class ConfigMarketRecord
{
    public int id;
    public string market_name;
    public string description;
    public RandomType random_type;
    public int random_detail_group_id;
}

public class ConfigMarket : BNDataTable<ConfigMarketRecord>
{
    public List<ConfigMarketRecord> GetListConfig(int groupID)
    {
        return records.FindAll(config => config.random_detail_group_id == groupID);
    }
}
