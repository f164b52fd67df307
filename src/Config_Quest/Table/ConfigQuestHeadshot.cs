/*
 * Defines one row of the headshot quest table, with a num_headshot count, and its table class.
 */
using System;

[Serializable]
public class ConfigQuestHeadshotRecord
{
    public int id;
    public string quest_name;
    public string description;
    public int num_headshot;
}

public class ConfigQuestHeadshot : BNDataTable<ConfigQuestHeadshotRecord>
{
    
}
