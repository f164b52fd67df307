/*
 * Per-waypoint speed that HumveeControl reads on arrival; zero stops the vehicle.
 */
using UnityEngine;

public class WaypointSpeed : MonoBehaviour
{
    public float speed = -1;
}
