using UnityEngine;

/// <summary>A manager placed by hand in the scene: instance is that object, set when it wakes; it is never created.</summary>
public class ManualSingletonMono<T> : MonoBehaviour where T : MonoBehaviour
{
    public static T instance { get; private set; }

    protected virtual void Awake()
    {
        instance = this as T;
    }
}
