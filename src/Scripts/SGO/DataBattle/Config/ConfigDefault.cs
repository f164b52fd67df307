/*
 * Holds game-wide tuning values as ScriptableObject assets edited in the Unity inspector.
 * ConfigDefaultNewUser carries the starting item list and a version number. ConfigDefault carries
 * battle, boss, economy and timing constants. Both keep their lists as delimited strings and parse
 * them only when asked.
 */
using System;
using System.Collections.Generic;
using BansheeGz.BGDatabase;
using UnityEngine;

/// <summary>
/// Plain holder with the same two fields as ConfigDefaultNewUser, but it is not a ScriptableObject.
/// </summary>
public class ConfigDefaultNewUserData{
    public float versionGame;
    public string listItemDefault;
}

[System.Serializable]
public class ConfigDefaultNewUser : ScriptableObject{
    public string listItemDefault;
    public float versionGame = 0.1f;

    /// <summary>
    /// Parses listItemDefault like the reward strings: ';' between entries and
    /// "amount,objectType,objectID" inside each, so "1000,1,2" yields amount 1000, type
    /// (ObjectType)1 and ID 2.
    /// </summary>
    public List<RewardConfigData> GetListItemDefault(){
        var listData = new List<RewardConfigData>();

        var listBuilder = listItemDefault.Split(new char[]{';'});
        foreach (var listDataBuilder in listBuilder)
        {
            var rewardDataBuilder = listDataBuilder.Split(new char[]{','});

            var rewardData = new RewardConfigData(){
                rewardAmount = int.Parse(rewardDataBuilder[0]),
                rewardObjectType = (ObjectType)int.Parse(rewardDataBuilder[1]),
                rewardObjectID = int.Parse(rewardDataBuilder[2])
            };

            listData.Add(rewardData);
        }

        return listData;
    }
}

public class ConfigDefault : ScriptableObject{
    public string listTimeAttack;

    /// <summary>
    /// Header attributes only add group labels in the inspector and do not change any values.
    /// </summary>
    [Header("---------Boss Machine Shield--------")]
    public int percentRecoverHp;
    public int timeHealing;
    public int percentRemainHp;
    public int timeCooldown;

    [Header("---------TIP---------------------")]
    public string lstTip;

    [Header("---------Number StartMission To PlayADS------------")]
    public int numberStartMissionToPlayADS;
    
    public int numberMainQuest = 3;           //total main quest
    public int numberQuestEachAchievement = 3;
    public int goldDefault = 10000;
    public int cashDefault = 10000;
    /// <summary>
    /// 1440 minutes is 24 hours.
    /// </summary>
    public int timeResetMarket = 1440;      //minute
    public int playerHealth = 500;          //health player enter battle
    public float timeAimSniper = 3f;      //second aim the target when shot
    public float timeAlertRPG = 2f;
    public float playerMoveSpeed = 6f;
    public int Min_damge_percent = -90;         //Min damage
    public int Max_damage_percent = 200;        //Max damage
    public int step_damage_percent = 5;         //step if not true will float if=4 then have {4,8,12,16...}

    public int normal_value = 2;             //Normal rank
    public int good_value = 3;               //Good rank
    public int excellent_value = 4;          //Excellent rank

    public int progress_normal_value = 2;   //progress Normal rank
    public int progress_good_value = 3;     //Good rank
    public int progress_excellent_vaule = 4;    //Excellent rank

    public int mission_dif_tower_step = 2;      //when player play tower => increase difficult

    /// <summary>
    /// With this default, GetListNewUserWeaponID returns the single ID [1].
    /// </summary>
    public string listNewUserWeapon = "1";
    public int headShotReward = 50;
    public int freeTimeChest = 10;              //minute
    public float distanceRunForMachine = 5f;  //Distance to run
    public int numberAttackSoldierMachine = 1;
    public int numberPointSoldierMachine = 1;
    public float sensityZoomSniper = 0.3f;     //Sensitive zoom high is fast

    public float timeHelicopterAttack = 1f;
    [Header("---------Boss Laser Shield--------")]
    public  float bossLaserBarrelHP = 100f;
    public float timeWaitToThrow = 5f;

    [Header("---------Boss Spider Machine--------")]
    public  float timeBetweenShields = 1.5f;
    public  float timeShieldDown = 3f;
    public  float timeBetweenMultipleKill = 1.5f;
    
    [Header("---------Power factor----------")]
    public float powerFactor = 5f;
    public int powerFoot = 5;
    
    [Header("---------Head shot factor----------")]
    public float headShotFactor = 1.5f;

    public int numShowOneDealTime = 5;


    /// <summary>
    /// Splits on ';', not ',', so "1;4" gives [1,4]. A comma-separated value would make int.Parse
    /// throw.
    /// </summary>
    public List<int> GetListNewUserWeaponID() {
        var listDefaultWeapon = new List<int>();
        var listDefaultBuilder = listNewUserWeapon.Split(new char[]{';'});
        Array.ForEach(listDefaultBuilder, c => listDefaultWeapon.Add(int.Parse(c)));

        return listDefaultWeapon;
    }

    /// <summary>
    /// The int overload of UnityEngine.Random.Range excludes its upper bound, so the index always
    /// falls inside the array and any entry can be chosen. The chosen string is returned unparsed,
    /// and an empty listTimeAttack returns an empty string.
    /// </summary>
    public string GetTimeAttackRandom() {
        var list = listTimeAttack.Split(new char[]{';'});
        var timeAttack = list[UnityEngine.Random.Range(0, list.Length)];
        return timeAttack;
    }
    
}
