/*
 * Defines one row of the free-gold-by-ad quest table, with a num_ad count, and its table class.
 */
using System;

[Serializable]
public class ConfigQuestFreeGoldByADRecord
{
    public int id;
    public string quest_name;
    public string description;
    public int num_ad;
}

public class ConfigQuestFreeGoldByAD : BNDataTable<ConfigQuestFreeGoldByADRecord>
{
    
}
