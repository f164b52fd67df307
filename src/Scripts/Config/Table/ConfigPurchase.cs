/*
 * Holds in-app and in-game purchase rows: what is bought, the bonus amounts, and what is paid
 * (object, real-money id or watched ad). The table also exposes its rows through a serializable
 * InappData wrapper and can list rows by purchase id.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

[Serializable]
public class ConfigPurchaseRecord
{
    public int id;
    public string purchase_name;
    public string description;
    public int purchase_id;
    public string image_name;
    public int day_num;
    public ObjectType buy_object_type;
    public int buy_object_id;
    public int buy_num;

    public int buy_num_bonus;

    public int free_bonus_percent;
    public ObjectType pay_object_type;
    public int pay_object_id;
    public int pay_num;
    public string pay_dolla_id;
    public string pay_watch_ad;
}

/// <summary>
/// Wraps the purchase list in a serializable object so it can be serialized as one unit.
/// </summary>
[Serializable]
public class InappData{
    [SerializeField]
    public List<ConfigPurchaseRecord> lsInapp;
}

public class ConfigPurchase : BNDataTable<ConfigPurchaseRecord>
{
    [SerializeField]
    private InappData inAppData = new InappData();

    public InappData InAppData
    {
        get 
        {
            return inAppData;
        }
    }

    /// <summary>
    /// This makes lsInapp point to the very list that records holds at this moment, not a copy.
    /// Rows added to that list show up in InAppData as well. If records is later given a different
    /// list, lsInapp keeps the old one.
    /// </summary>
    public ConfigPurchase()
    {
        inAppData.lsInapp = records;
    }

    /// <summary>
    /// Linear scan that returns a new list of every row with a matching purchase_id, in table
    /// order; the list is empty when none match.
    /// </summary>
    public List<ConfigPurchaseRecord> GetListPurchaseID(int _purchase_id) {
        List<ConfigPurchaseRecord> lsResult = new List<ConfigPurchaseRecord>();
        foreach (var data in records) 
        {
            if (data.purchase_id == _purchase_id) 
            {
                lsResult.Add(data);
            }
        }
        return lsResult;
    }
}
