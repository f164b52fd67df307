/*
 * Typed BNDataTable of ConfigQuestPlayPvPWithFriendRecord rows, adding no lookups of its own.
 */
using UnityEngine;

public class ConfigQuestPlayPvPWithFriend : BNDataTable<ConfigQuestPlayPvPWithFriendRecord>
{
	
}
