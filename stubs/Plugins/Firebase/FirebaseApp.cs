// Stand-in for the Firebase app (Firebase, Firebase.Unity.Editor): its dependencies are always available, and it keeps
// the database URL that the game sets. Its tasks, like the other Firebase stand-ins', complete on a later pass of the
// frame loop, as Firebase's complete later.
using System;
using System.Threading;
using System.Threading.Tasks;
using UnityEngine;

namespace Firebase
{
    public enum DependencyStatus { Available, UnavailableOther }

    public sealed class FirebaseApp
    {
        const string DefaultDatabaseUrl = "https://localhost/";
        internal string m_DatabaseUrl = DefaultDatabaseUrl;
        static FirebaseApp() { EngineLoop.ResetHooks += () => DefaultInstance.m_DatabaseUrl = DefaultDatabaseUrl; }
        public static FirebaseApp DefaultInstance { get; } = new FirebaseApp();
        public static Task<DependencyStatus> CheckAndFixDependenciesAsync() => FirebaseTasks.Later(() => DependencyStatus.Available);
    }

    internal static class FirebaseTasks
    {
        internal static Task<T> Later<T>(Func<T> work) => Task.Factory.StartNew(work, CancellationToken.None, TaskCreationOptions.None, EngineLoop.Scheduler);
        internal static Task Later(Action work) => Task.Factory.StartNew(work, CancellationToken.None, TaskCreationOptions.None, EngineLoop.Scheduler);
    }
}

namespace Firebase.Extensions
{
    public static class TaskExtension
    {
        public static Task ContinueWithOnMainThread(this Task task, Action<Task> continuation) => task.ContinueWith(continuation, EngineLoop.Scheduler);
        public static Task ContinueWithOnMainThread<T>(this Task<T> task, Action<Task<T>> continuation) => task.ContinueWith(continuation, EngineLoop.Scheduler);
    }
}

namespace Firebase.Unity.Editor
{
    public static class FirebaseEditorExtensions
    {
        public static void SetEditorDatabaseUrl(this FirebaseApp app, string databaseUrl) => app.m_DatabaseUrl = databaseUrl;
    }
}
