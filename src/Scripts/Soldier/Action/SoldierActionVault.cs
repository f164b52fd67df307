/*
 * Declares data for a vault action that holds only the parent soldier controller.
 */
using UnityEngine;

public class SoldierActionVaultData : SoldierActionData
{
    public SoldierRifleControl parent;
}
