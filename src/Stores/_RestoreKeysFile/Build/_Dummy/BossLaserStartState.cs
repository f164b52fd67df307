/*
 * Empty state that holds only a back-reference to the boss control.
 */
using UnityEngine;

[System.Serializable]
public class BossLaserStartState : FSMState
{
    [System.NonSerialized]
    public BossLaserControl parent;
}
