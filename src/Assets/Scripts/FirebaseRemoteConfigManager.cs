using System;
using System.Collections.Generic;
using Firebase.Extensions;
using Firebase.RemoteConfig;
using Newtonsoft.Json;

namespace MyUtils
{
    /// <summary>The game's remote settings: defaults, fetched values, and JSON values read as objects.</summary>
    public class FirebaseRemoteConfigManager
    {
        public static readonly FirebaseRemoteConfigManager instance = new FirebaseRemoteConfigManager();

        public void AddDefaultConfig(Dictionary<string, object> defaults)
        {
            FirebaseRemoteConfig.DefaultInstance.SetDefaultsAsync(defaults);
        }

        public void FetchData(Action<bool> callback)
        {
            FirebaseRemoteConfig.DefaultInstance.FetchAndActivateAsync().ContinueWithOnMainThread(task =>
            {
                callback(task.IsCompleted && !task.IsFaulted);
            });
        }

        public T FetchConfig<T>(string key) where T : class
        {
            string json = FirebaseRemoteConfig.DefaultInstance.GetValue(key).StringValue;
            return string.IsNullOrEmpty(json) ? null : JsonConvert.DeserializeObject<T>(json);
        }
    }
}
