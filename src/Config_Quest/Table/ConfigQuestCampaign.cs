/*
 * Defines one row of the quest-campaign table and a table class typed over those rows.
 */
using System;

[Serializable]
public class ConfigQuestCampaignRecord
{
    public int id;
    public string quest_name;
    public string description;
    public int campaign_id;
}

public class ConfigQuestCampaign : BNDataTable<ConfigQuestCampaignRecord>
{
    
}
