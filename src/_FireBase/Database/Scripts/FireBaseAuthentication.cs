/// <summary>The signed-in Firebase user: its id is the root key of the player's data.</summary>
public class FireBaseAuthentication : SingletonMono<FireBaseAuthentication>
{
    public string userID;
}
