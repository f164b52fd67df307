using System;
using UnityEngine;

/// <summary>The camera settings of every gameplay situation of the player.</summary>
[Serializable]
public struct CameraStates
{
    public CameraState Default;
    public CameraState Aim;
    public CameraState CoverLeft;
    public CameraState CoverRight;
    public CameraState Crouch;
    public CameraState Left;
    public CameraState Right;
    public CameraState LastHit;

    public static CameraStates GetDefault()
    {
        var states = new CameraStates();
        states.Default = new CameraState { Pivot = new Vector3(0f, 1.6f, 0f), FOV = 60f, Zoom = 20f };
        states.Aim = new CameraState { Pivot = new Vector3(0f, 1.6f, 0f), Offset = new Vector3(0f, 0f, 0.2f), FOV = 60f, Zoom = 20f };
        states.CoverLeft = new CameraState { Pivot = new Vector3(-0.5f, 1.6f, 0f), FOV = 60f, Zoom = 20f };
        states.CoverRight = new CameraState { Pivot = new Vector3(0.5f, 1.6f, 0f), FOV = 60f, Zoom = 20f };
        states.Crouch = new CameraState { Pivot = new Vector3(0f, 1f, 0f), FOV = 60f, Zoom = 20f };
        states.Left = new CameraState { Pivot = new Vector3(-0.3f, 1.6f, 0f), FOV = 60f, Zoom = 20f };
        states.Right = new CameraState { Pivot = new Vector3(0.3f, 1.6f, 0f), FOV = 60f, Zoom = 20f };
        states.LastHit = new CameraState { Pivot = new Vector3(0f, 1.6f, 0f), Offset = new Vector3(0f, 0f, -1f), FOV = 40f };
        return states;
    }
}
