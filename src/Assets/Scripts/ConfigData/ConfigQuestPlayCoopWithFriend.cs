/*
 * Typed BNDataTable of ConfigQuestPlayCoopWithFriendRecord rows, adding no lookups of its own.
 */
using UnityEngine;

public class ConfigQuestPlayCoopWithFriend : BNDataTable<ConfigQuestPlayCoopWithFriendRecord>
{
	
}
