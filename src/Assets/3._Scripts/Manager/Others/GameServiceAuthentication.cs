using Firebase.Auth;
using Firebase.Extensions;

/// <summary>Online play: signs in to Firebase, then links the player's data in the cloud database to this user.</summary>
public class GameServiceAuthentication : SingletonMono<GameServiceAuthentication>
{
    public void Init()
    {
        FirebaseAuth.DefaultInstance.SignInAnonymouslyAsync().ContinueWithOnMainThread(task =>
        {
            if (task.IsFaulted || task.IsCanceled)
            {
                UnityEngine.Debug.LogError("Sign in failed: " + task.Exception);
                return;
            }
            SingletonMono<FireBaseAuthentication>.instance.userID = FirebaseAuth.DefaultInstance.CurrentUser.UserId;
            SingletonMono<DataAPIManager>.instance.InitLinkToData();
            SingletonMono<DataAPIManager>.instance.GotoDataWhenSignedIn();
        });
    }
}
