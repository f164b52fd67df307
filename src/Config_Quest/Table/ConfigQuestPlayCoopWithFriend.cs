/*
 * Defines one serializable row for the play-coop-with-friend quest, with a num_play_friend count.
 */
using System;

[Serializable]
public class ConfigQuestPlayCoopWithFriendRecord
{
    public int id;
    public string quest_name;
    public string description;
    public int num_play_friend;
}
