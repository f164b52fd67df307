/// <summary>Local play: the player is signed in on this device, and the data is read from it.</summary>
public class LocalAuthentication : SingletonMono<LocalAuthentication>
{
    public void Init()
    {
        SingletonMono<DataAPIManager>.instance.GotoDataWhenSignedIn();
    }
}
