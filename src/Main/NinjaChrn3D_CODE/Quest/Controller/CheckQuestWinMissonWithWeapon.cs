/*
 * Reports one WinMission quest action at the end of a mission, tagged by how the player's weapons
 * were used. Ids of zero or below are dropped from the mission's used-weapon list. If exactly one
 * entry remains, ids under 99 mark a single-gun win and others a grenade-only win. Every report
 * carries the current mission id and the player's current health.
 */
using UnityEngine;
using System.Collections.Generic;

public class CheckQuestWinMissonWithWeapon : SingletonMono<CheckQuestWinMissonWithWeapon>
{
    /// <summary>
    /// Both flags are reset at the start of every call, so a result never carries over between
    /// missions.
    /// </summary>
    bool isDoneWithGrenade = false;
    bool isDoneWithGun = false;
	
    public void CheckDoneQuest()
    {
        isDoneWithGrenade = false;
        isDoneWithGun = false;

        List<int> listIdWeaponUse = new List<int>();
        // Entries are kept as they appear, duplicates included, so a list like [5, 5] has two
        // entries and falls to the untagged report.
        foreach(int weaponID in MissionManager.instance.collectDataIngame.listIdWeaponUse)
        {
            if(weaponID > 0){
                listIdWeaponUse.Add(weaponID);
            }
        }

        if(listIdWeaponUse.Count == 1)
        {
            // For example, [0, 12] leaves one entry, 12, which is reported as a gun win with
            // idWeapon 12; [150] is reported with isGrenade true.
            if (listIdWeaponUse[0] < 99)
            {
                isDoneWithGun = true;
            }
            else
            {
                isDoneWithGrenade = true;
            }
        }

        // The grenade branch is tested first, but a single entry sets only one flag, so at most
        // one tagged branch can apply.
        if (isDoneWithGrenade)
        {
            SingletonMono<QuestController>.instance.LogQuest(new QuestActionWinMissionData
            {
                questActionType = QuestActionType.WinMission,
                idMission = SingletonMono<GameManager>.instance.currentMatchData.currentIdMission,
                percentRemainHealth = SingletonMono<PlayerControl>.instance.playerHealth.CurrentHealth,
                isGrenade = true,
            });
        }
        else if(isDoneWithGun){
            SingletonMono<QuestController>.instance.LogQuest(new QuestActionWinMissionData
            {
                questActionType = QuestActionType.WinMission,
                idMission = SingletonMono<GameManager>.instance.currentMatchData.currentIdMission,
                percentRemainHealth = SingletonMono<PlayerControl>.instance.playerHealth.CurrentHealth,
                idWeapon = listIdWeaponUse[0],
            });
        }
        else{
            // Used when no entries or several entries remain, so neither a grenade flag nor a
            // weapon id is sent.
            SingletonMono<QuestController>.instance.LogQuest(new QuestActionWinMissionData
            {
                questActionType = QuestActionType.WinMission,
                idMission = SingletonMono<GameManager>.instance.currentMatchData.currentIdMission,
                percentRemainHealth = SingletonMono<PlayerControl>.instance.playerHealth.CurrentHealth,
            });
        }
    }
}
