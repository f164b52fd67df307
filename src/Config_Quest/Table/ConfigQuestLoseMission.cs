/*
 * Defines one row of the lose-mission quest table, with a num_lose count, and its table class.
 */
using System;

[Serializable]
public class ConfigQuestLoseMissionRecord
{
    public int id;
    public string quest_name;
    public string description;
    public int num_lose;
}

public class ConfigQuestLoseMission : BNDataTable<ConfigQuestLoseMissionRecord>
{
    
}
