// Stand-in for Firebase Remote Config: there is no console to fetch from, so every value is the default it was given.
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Threading.Tasks;
using UnityEngine;

namespace Firebase.RemoteConfig
{
    public sealed class ConfigValue
    {
        internal ConfigValue(string value) { StringValue = value; }
        public string StringValue { get; }
    }

    public sealed class FirebaseRemoteConfig
    {
        static FirebaseRemoteConfig s_Default = new FirebaseRemoteConfig();
        static FirebaseRemoteConfig() { EngineLoop.ResetHooks += () => s_Default = new FirebaseRemoteConfig(); }
        readonly Dictionary<string, string> m_Defaults = new Dictionary<string, string>();

        public static FirebaseRemoteConfig DefaultInstance => s_Default;
        public Task SetDefaultsAsync(IDictionary<string, object> defaults)
        {
            foreach (var kv in defaults) m_Defaults[kv.Key] = kv.Value is bool b ? (b ? "true" : "false") : Convert.ToString(kv.Value, CultureInfo.InvariantCulture) ?? "";
            return FirebaseTasks.Later(() => { });
        }
        public Task<bool> FetchAndActivateAsync() => FirebaseTasks.Later(() => true);
        public ConfigValue GetValue(string key) => new ConfigValue(m_Defaults.TryGetValue(key, out string v) ? v : "");
    }
}
