using System;
using UnityEngine;

/// <summary>Starts a battle once its mission is set up, and carries the explosions that hit every enemy around them.</summary>
public class InGameManager : SingletonMono<InGameManager>
{
    public event Action<Vector3, float, int> playerGrenadeExplodeEvent;

    public event Action<Vector3, float, int> explosionObjectMapEvent;

    public float improveRewards;

    public void Setup(float _improveRewards)
    {
        improveRewards = _improveRewards;
        SingletonMono<PlayerControl>.instance.Setup();
        MissionManager.instance.StartMission();
    }

    public void PlayerGrenadeExplode(Vector3 position, float radius, int damage)
    {
        playerGrenadeExplodeEvent?.Invoke(position, radius, damage);
    }
}
