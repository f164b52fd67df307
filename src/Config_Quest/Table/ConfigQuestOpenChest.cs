/*
 * Defines one row of the open-chest quest table, holding a ChestType and a count, and its table
 * class.
 */
using System;

[Serializable]
public class ConfigQuestOpenChestRecord
{
    public int id;
    public string quest_name;
    public string description;
    public int num_open_chest;
    public ChestType chest_type;
}

public class ConfigQuestOpenChest : BNDataTable<ConfigQuestOpenChestRecord>
{
    
}
