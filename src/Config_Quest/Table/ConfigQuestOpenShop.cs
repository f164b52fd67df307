/*
 * Defines one row of the open-shop quest table, with a num_open_shop count, and its table class.
 */
using System;

[Serializable]
public class ConfigQuestOpenShopRecord
{
    public int id;
    public string quest_name;
    public string description;
    public int num_open_shop;
}

public class ConfigQuestOpenShop : BNDataTable<ConfigQuestOpenShopRecord>
{
    
}
