/*
 * Holds one-time deal rows linking a packet name and description to a purchase id and a pay id
 * string.
 */
using System;

[Serializable]
public class ConfigOneTimeDealRecord
{
    public int id;
    public string packet_name;
    public string description;
    public int purchase_id;
    public string pay_dolla_id;
}

public class ConfigOneTimeDeal : BNDataTable<ConfigOneTimeDealRecord>
{
    public int GetPurchaseId(int id)
    {
        return records.Find(config => config.id == id).id;
    }
}
