/*
 * Defines one row of the invite-friend quest table, with a num_invite count, and its table class.
 */
using System;

[Serializable]
public class ConfigQuestInviteFriendRecord
{
    public int id;
    public string quest_name;
    public string description;
    public int num_invite;
}

public class ConfigQuestInviteFriend : BNDataTable<ConfigQuestInviteFriendRecord>
{
    
}
