/*
 * Carries the owning control, target position and move speed for a melee move-attack.
 */
using DG.Tweening;
using UnityEngine;
using UnityEngine.AI;

public class SoldierMachineActionMoveAttackMeleeData : SoldierActionData
{
    public SoldierMachineControl parent;
    public Vector3 posTarget;
    public int speedMove;
}
