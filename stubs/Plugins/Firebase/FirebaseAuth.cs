// Stand-in for Firebase Auth, a sign-in service: anonymous sign-in gives one local user whose id, made at the first
// sign-in, is kept in the file FirebaseAuthUser.txt under Application.persistentDataPath, so the device keeps its user.
using System;
using System.IO;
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
        public Task<FirebaseUser> SignInAnonymouslyAsync() => FirebaseTasks.Later(() => CurrentUser ??= new FirebaseUser(DeviceUserId()));

        static string DeviceUserId()
        {
            string file = Path.Combine(Application.persistentDataPath, "FirebaseAuthUser.txt");
            if (File.Exists(file)) return File.ReadAllText(file).Trim();
            string id = Guid.NewGuid().ToString("N").Substring(0, 28);
            Directory.CreateDirectory(Application.persistentDataPath);
            File.WriteAllText(file, id);
            return id;
        }
    }
}
