/*
 * Starts the object at a random local rotation, scaled per axis by rotation so that by default
 * only z varies. Each frame it then moves along local axis at speed units per second.
 */
using UnityEngine;

public class CFX_Demo_Translate : MonoBehaviour
{
    public float speed = 30;
    private Vector3 dir;
    public Vector3 rotation = new Vector3(0, 0, 1);
    public Vector3 axis = new Vector3(0, 0, 1);
    public bool gravity = false;

    void Start()
    {
        dir = new Vector3(UnityEngine.Random.Range(0f, 360f), UnityEngine.Random.Range(0f, 360f), UnityEngine.Random.Range(0f, 360f));
        dir.Scale(rotation);
        transform.localEulerAngles = dir;
    }

    void Update()
    {
        transform.Translate(axis * speed * Time.deltaTime, Space.Self);
    }
}
