/*
 * Data for the move action: the soldier, the target pickup point and the speed.
 */
using UnityEngine;

public class SoldierActionMoveData : SoldierActionData
{
    public SoldierRifleControl parent;
    public PointPickup pointPickup;
    public int speedMove;
}
