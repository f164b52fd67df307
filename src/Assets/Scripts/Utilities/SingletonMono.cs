using UnityEngine;

/// <summary>
/// A manager that exists once: the object in the scene, else a new GameObject made on first use.
/// An object placed in a scene belongs to that scene (the next scene's replaces it once it is gone); one made on first
/// use is kept across scene loads. A second live copy destroys itself.
/// </summary>
public class SingletonMono<T> : MonoBehaviour where T : MonoBehaviour
{
    private static T _instance;

    public static T instance
    {
        get
        {
            if (_instance == null)
            {
                _instance = FindObjectOfType<T>();
                if (_instance == null)
                {
                    _instance = new GameObject(typeof(T).Name).AddComponent<T>();
                    DontDestroyOnLoad(_instance.gameObject);
                }
            }
            return _instance;
        }
    }

    // Both Awake and OnEnable register, so that a manager whose own private Awake hides this one still registers
    protected virtual void Awake()
    {
        Register();
    }

    protected virtual void OnEnable()
    {
        Register();
    }

    private void Register()
    {
        if (_instance == null)
        {
            _instance = this as T;
        }
        else if (_instance != this)
        {
            Destroy(gameObject);
        }
    }
}
