using UnityEngine;

/// <summary>The platform's game services (Google Play Games / Game Center), placed in the boot scene. No platform
/// service runs here, so Init only marks the services ready.</summary>
public class GameServiceManager : ManualSingletonMono<GameServiceManager>
{
    public bool isInit;

    public void Init()
    {
        isInit = true;
        Debug.Log("Game services ready");
    }
}
