// Stand-in for Firebase Auth, a sign-in service: anonymous sign-in gives one local user with a stable id.
using System.Threading.Tasks;
using UnityEngine;

namespace Firebase.Auth
{
    public sealed class FirebaseUser
    {
        internal FirebaseUser(string userId) { UserId = userId; }
        public string UserId { get; }
    }

    public sealed class FirebaseAuth
    {
        static FirebaseAuth() { EngineLoop.ResetHooks += () => DefaultInstance.CurrentUser = null; }
        public static FirebaseAuth DefaultInstance { get; } = new FirebaseAuth();
        public FirebaseUser CurrentUser { get; private set; }
        public Task<FirebaseUser> SignInAnonymouslyAsync() => FirebaseTasks.Later(() => CurrentUser ??= new FirebaseUser("localAnonymousUser"));
    }
}
