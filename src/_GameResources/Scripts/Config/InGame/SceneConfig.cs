/*
 * Gives scene-wide access to the mission layout, the player start point and per-index player
 * movement data through a static instance set in Awake.
 */
using System.Collections.Generic;
using UnityEngine;

[System.Serializable]
public class PlayerMovementData
{
    public List<PlayerMovement> listPlayerMovement;
    public int startCover;
}

public class SceneConfig : MonoBehaviour
{
    #region Properites

    public static SceneConfig instance;

    public Transform transStart;

    [SerializeField] private List<PlayerMovementData> listPlayerMovementData;
    public MissionConfig misisonConfig;

    #endregion

    private void Awake()
    {
        instance = this;
    }

    /// <summary>
    /// Index defaults to 0; an index outside the list throws ArgumentOutOfRangeException.
    /// </summary>
    public PlayerMovementData GetInfoMove(int index = 0)
    {
        return listPlayerMovementData[index];
    }
}
