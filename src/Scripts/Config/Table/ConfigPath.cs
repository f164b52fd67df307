/*
 * Holds soldier path points for each battle and path id. Each point has movement and stay
 * behaviour plus two attack lists, used while moving and while staying. Each list is a
 * ';'-separated set of "delay,action,cover" entries, which a point parses into
 * SoldierAttackActionData. The table returns every point of one path in a battle, in table order.
 */
using System;
using System.Collections.Generic;
using System.Globalization;

/// <summary>
/// Groups the attack steps for one path point, together with whether they loop and whether they
/// come from the stay list.
/// </summary>
[Serializable]
public class SoldierAttackActionData
{
    public int idPoint;
    public List<AttackActionData> listAttackActionData;
    public bool isLoop;
    public bool isStay;
}

/// <summary>
/// One attack step: the action to perform, the delay before it, and whether the soldier takes
/// cover.
/// </summary>
[Serializable]
public class AttackActionData
{
    public TypePointAttackAction attackAction;
    public float delayTime;
    public bool isCover;
}

[Serializable]
public class ConfigPathRecord
{
    public int id;
    public int battle_id;
    public int path_id;
    public int point_id;
    public TypeSoldierMove move_type;
    public TypePointAfterStayAction point_action_type;
    public TypePointStayAction point_stay_action_type;
    public string attack_in_move_list;
    public string attack_in_stay_list;
    public int damage_multi;

    /// <summary>
    /// Returns null when attack_in_move_list is empty. For the entry "1.5,2,0", the delay is 1.5,
    /// the action is value 2 of TypePointAttackAction, and cover is false.
    /// </summary>
    public SoldierAttackActionData GetMoveAttackActionData()
    {
        if (string.IsNullOrEmpty(attack_in_move_list)) return null;
        List<AttackActionData> _listAttackActionData = new List<AttackActionData>();
        string[] tempData = attack_in_move_list.Split(';');
        Array.ForEach(tempData, data =>
        {
            string[] atkData = data.Split(',');
            // The invariant culture makes "1.5" parse the same on every device locale. Enum.Parse
            // accepts a member name or a number. Cover is true for any third field except exactly
            // "0".
            _listAttackActionData.Add(new AttackActionData() { delayTime = float.Parse(atkData[0], CultureInfo.InvariantCulture), attackAction = (TypePointAttackAction)Enum.Parse(typeof(TypePointAttackAction), atkData[1]), isCover = !atkData[2].Equals("0") });
        });
        return new SoldierAttackActionData() { idPoint = point_id, listAttackActionData = _listAttackActionData, isLoop = false, isStay = false };
    }

    /// <summary>
    /// Parses entries like the move list, but marks the result isStay = true; isLoop keeps its
    /// default of false.
    /// </summary>
    public SoldierAttackActionData GetStayAttackActionData()
    {
        if (string.IsNullOrEmpty(attack_in_stay_list)) return null;
        List<AttackActionData> _listAttackActionData = new List<AttackActionData>();
        string[] tempData = attack_in_stay_list.Split(';');
        Array.ForEach(tempData, data =>
        {
            string[] atkData = data.Split(',');
            _listAttackActionData.Add(new AttackActionData() { delayTime = float.Parse(atkData[0], CultureInfo.InvariantCulture), attackAction = (TypePointAttackAction)Enum.Parse(typeof(TypePointAttackAction), atkData[1]), isCover = !atkData[2].Equals("0") });
        });
        return new SoldierAttackActionData() { idPoint = point_id, listAttackActionData = _listAttackActionData, isStay = true };
    }
}

public class ConfigPath : BNDataTable<ConfigPathRecord>
{
    /// <summary>
    /// Returns all points whose path_id and battle_id match, possibly none.
    /// </summary>
    public List<ConfigPathRecord> GetListConfigPath(int pathID, int _battleID) {
        return records.FindAll(config => config.path_id == pathID && config.battle_id == _battleID);
    }
}
