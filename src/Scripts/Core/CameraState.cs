using System;
using UnityEngine;

/// <summary>Where the camera sits for one character state: pivot on the character, offset, extra rotation, field of view.</summary>
[Serializable]
public struct CameraState
{
    [Tooltip("Point on the character around which the camera is rotated.")]
    public Vector3 Pivot;

    [Tooltip("Offset from the pivot, rotated by the camera's Horizontal and Vertical values.")]
    public Vector3 Offset;

    [Tooltip("Final rotation of the camera once it is in position.")]
    public Vector3 Orientation;

    [Tooltip("Field of view.")]
    public float FOV;

    [Tooltip("Field of view taken off while zoomed.")]
    public float Zoom;

    public bool isZoom;
}
