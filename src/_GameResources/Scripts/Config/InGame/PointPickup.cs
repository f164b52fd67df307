using System;
using System.Collections.Generic;
using UnityEngine;

/// <summary>A way-point of the battle scene that soldiers walk to: how they move there, what they do on it and after.</summary>
public class PointPickup : MonoBehaviour
{
    public int id;
    public TypeSoldierMove typeMove;
    public TypePointStayAction typePointStayAction;
    public TypePointAfterStayAction typePointAfterStayAction;
    public Cover cover;
    public Transform transAction;
    public List<Transform> listTransPosMoveArround = new List<Transform>();
    public List<PointPickup> listPointOption = new List<PointPickup>();
    public bool isClimToStand;
    public bool isAttackMelee;
    public float riskValueMin;
    public float riskValueMax;

    [NonSerialized]
    public SoldierControl currentEnemy;

    public SoldierAttackActionData SoldierMoveActionData { get; set; }
    public SoldierAttackActionData SoldierStayActionData { get; set; }

    public void Setup(ConfigPathRecord configPath)
    {
        typeMove = configPath.move_type;
        typePointAfterStayAction = configPath.point_action_type;
        typePointStayAction = configPath.point_stay_action_type;
        SoldierMoveActionData = configPath.GetMoveAttackActionData();
        SoldierStayActionData = configPath.GetStayAttackActionData();
    }

    public Vector3 GetPosition()
    {
        return transform.position;
    }

    /// <summary>A random spot around this point, other than the one nearest to currentPos.</summary>
    public Vector3 GetPosMoveArround(Vector3 currentPos)
    {
        List<Transform> listPos = new List<Transform>(listTransPosMoveArround);
        if (listPos.Count > 1)
        {
            listPos.Sort((a, b) => Vector3.Distance(a.position, currentPos).CompareTo(Vector3.Distance(b.position, currentPos)));
            listPos.RemoveAt(0);
        }
        return listPos[UnityEngine.Random.Range(0, listPos.Count)].position;
    }
}
