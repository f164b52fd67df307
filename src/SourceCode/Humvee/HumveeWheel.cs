/*
 * Copies a WheelCollider's world pose onto this transform every frame, so the visible wheel
 * follows the physics wheel.
 */
using UnityEngine;

public class HumveeWheel : MonoBehaviour
{
    public WheelCollider wheelCol;
    private Vector3 pos;
    private Quaternion rotate;

    void Start()
    {

    }

    void Update()
    {
        wheelCol.GetWorldPose(out pos, out rotate);

        transform.position = pos;
        transform.rotation = rotate;
    }
}
