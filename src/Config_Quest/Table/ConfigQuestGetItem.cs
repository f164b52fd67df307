/*
 * Defines one row of the get-item quest table, holding an item id and count, and its table class.
 */
using System;

[Serializable]
public class ConfigQuestGetItemRecord
{
    public int id;
    public string quest_name;
    public string description;
    public int num_item;
    public int item_id;
}

public class ConfigQuestGetItem : BNDataTable<ConfigQuestGetItemRecord>
{
    
}
