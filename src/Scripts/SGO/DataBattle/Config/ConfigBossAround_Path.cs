/*
 * Describes boss attacks along scene paths. Each row parses its move and stay attack strings into
 * EnemyAttackData lists, and the table gathers rows per scene path for one battle.
 */
using System;
using System.Collections.Generic;
using System.Globalization;
using BansheeGz.BGDatabase;

//-----BossAroundPath Config------
[Serializable]
public class ConfigBossAroundPathRecord{
    public int id;
    public int battle_id;
    public int scene_path_id;
    public int point_attack;
    public string attack_in_move_list;
    public string attack_in_stay_list;
    public BossType boss_type;

    /// <summary>
    /// The format is ';'-separated "delay,type" pairs. For example, "0.5,0;1.25,2" gives delays 0.5
    /// and 1.25 with types (EnemyShootType)0 and 2. An empty string returns null, not an empty
    /// list. Invariant culture makes '.' the decimal point on every device locale.
    /// </summary>
    public List<EnemyAttackData> GetListMoveAttackData() {
        if(string.IsNullOrEmpty(attack_in_move_list)){
            return null;
        }

        var listData = new List<EnemyAttackData>();
        var listDataBuilder = attack_in_move_list.Split(new char[]{';'});

        Array.ForEach(listDataBuilder, data =>{
            var dataBuilder = data.Split(new char[]{','});
            var attackData = new EnemyAttackData() {
                timeDelay = float.Parse(dataBuilder[0], CultureInfo.InvariantCulture),
                attackType = (EnemyShootType) Enum.Parse(typeof(EnemyShootType), dataBuilder[1]),
            };

            listData.Add(attackData);
        });

        return listData;
    }

    /// <summary>
    /// Uses the same format and the same null rule as GetListMoveAttackData, but reads
    /// attack_in_stay_list.
    /// </summary>
    public List<EnemyAttackData> GetListStayAttackData() {
        if(string.IsNullOrEmpty(attack_in_stay_list)){
            return null;
        }

        var listData = new List<EnemyAttackData>();
        var listDataBuilder = attack_in_stay_list.Split(new char[]{';'});

        Array.ForEach(listDataBuilder, data =>{
            var dataBuilder = data.Split(new char[]{','});
            var attackData = new EnemyAttackData() {
                timeDelay = float.Parse(dataBuilder[0], CultureInfo.InvariantCulture),
                attackType = (EnemyShootType) Enum.Parse(typeof(EnemyShootType), dataBuilder[1]),
            };

            listData.Add(attackData);
        });

        return listData;
    }

}
public class ConfigBossAroundPath : BNDataTable<ConfigBossAroundPathRecord>{
    /// <summary>
    /// Reused across calls. Each call clears and refills it, so a result returned earlier changes
    /// as well.
    /// </summary>
    private List<List<ConfigBossAroundPathRecord>> listRecord = new List<List<ConfigBossAroundPathRecord>>();

    /// <summary>
    /// Builds one inner list per requested scene path ID, in the same order as listScenePathID. An
    /// ID with no matching rows for this battle gives an empty inner list.
    /// </summary>
    public List<List<ConfigBossAroundPathRecord>> GetListScenePathID(List<int> listScenePathID, int battleID_, BossType bossType) {
        listRecord.Clear();
        for (int i = 0; i < listScenePathID.Count; i++)
        {
            var listData = records.FindAll(config => config.scene_path_id == listScenePathID[i] && config.battle_id == battleID_);
            listRecord.Add(listData);
        }

        return listRecord;
    }
}
