using UnityEngine;

/// <summary>
/// A manager that exists once: the object in the scene, else a new GameObject made on first use.
/// It is kept across scene loads, and a second copy destroys itself.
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
                }
                DontDestroyOnLoad(_instance.gameObject);
            }
            return _instance;
        }
    }

    // Both Awake and OnEnable register, so that a manager whose own private Awake hides this one is still kept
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
            DontDestroyOnLoad(gameObject);
        }
        else if (_instance != this)
        {
            Destroy(gameObject);
        }
    }
}
