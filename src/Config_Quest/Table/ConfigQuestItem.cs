/*
 * Defines one row of the item quest table, holding an item id, a count and a one_time flag, and
 * its table class.
 */
using System;

[Serializable]
public class ConfigQuestItemRecord
{
    public int id;
    public string quest_name;
    public string description;
    public int num_item;
    public int item_id;
    public bool one_time;
}

public class ConfigQuestItem : BNDataTable<ConfigQuestItemRecord>
{
    
}
