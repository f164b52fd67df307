// Stand-in for the Firebase Realtime Database: one JSON tree, kept in the file FirebaseDatabase.json under
// Application.persistentDataPath (read again after the engine is reset), with real reads and writes, applied in call
// order on the frame loop; ValueChanged is raised on the loop once when subscribed and whenever the value at that path
// changes. As in Firebase, nulls and empty objects are not stored.
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Threading.Tasks;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;
using UnityEngine;

namespace Firebase.Database
{
    public sealed class FirebaseDatabase
    {
        public static FirebaseDatabase DefaultInstance { get; } = new FirebaseDatabase();
        public DatabaseReference GetReference(string path) => new DatabaseReference(DatabaseTree.Split(path));
    }

    public sealed class DatabaseReference
    {
        internal readonly string[] m_Path;
        internal DatabaseReference(string[] path) { m_Path = path; }
        public DatabaseReference Child(string pathString) => new DatabaseReference(m_Path.Concat(DatabaseTree.Split(pathString)).ToArray());
        public Task<DataSnapshot> GetValueAsync() => FirebaseTasks.Later(() => new DataSnapshot(this, DatabaseTree.Get(m_Path)?.DeepClone()));
        public Task SetRawJsonValueAsync(string jsonValue) => FirebaseTasks.Later(() => DatabaseTree.Set(m_Path, DatabaseTree.Parse(jsonValue)));
        public Task RemoveValueAsync() => FirebaseTasks.Later(() => DatabaseTree.Set(m_Path, null));
        public event EventHandler<ValueChangedEventArgs> ValueChanged { add => DatabaseTree.Listen(this, value); remove => DatabaseTree.Unlisten(this, value); }
        public override string ToString() => FirebaseApp.DefaultInstance.m_DatabaseUrl.TrimEnd('/') + "/" + string.Join("/", m_Path);
    }

    public sealed class DataSnapshot
    {
        readonly JToken m_Value;
        internal DataSnapshot(DatabaseReference reference, JToken value) { Reference = reference; m_Value = value; }
        public DatabaseReference Reference { get; }
        public bool Exists => m_Value != null;
        public string GetRawJsonValue() => m_Value?.ToString(Formatting.None);
    }

    public sealed class DatabaseError
    {
        public string Message { get; internal set; }
    }

    public sealed class ValueChangedEventArgs : EventArgs
    {
        internal ValueChangedEventArgs(DataSnapshot snapshot) { Snapshot = snapshot; }
        public DataSnapshot Snapshot { get; }
        public DatabaseError DatabaseError { get; }   // the in-memory tree has no errors
    }

    internal static class DatabaseTree
    {
        sealed class Listener { public DatabaseReference Ref; public EventHandler<ValueChangedEventArgs> Handler; public string Last; public bool Sent, Removed; }
        static JToken s_Root;
        static bool s_Loaded;
        static readonly List<Listener> s_Listeners = new List<Listener>();
        static DatabaseTree() { EngineLoop.ResetHooks += () => { s_Root = null; s_Loaded = false; s_Listeners.ForEach(l => l.Removed = true); s_Listeners.Clear(); }; }

        static string File_ => Path.Combine(Application.persistentDataPath, "FirebaseDatabase.json");
        static JToken Root
        {
            get
            {
                if (!s_Loaded) { s_Loaded = true; s_Root = File.Exists(File_) ? Clean(Parse(File.ReadAllText(File_))) : null; }
                return s_Root;
            }
        }

        internal static string[] Split(string path) => (path ?? "").Split('/', StringSplitOptions.RemoveEmptyEntries);

        internal static JToken Parse(string json)
        {
            using (var reader = new JsonTextReader(new StringReader(json ?? "null")) { DateParseHandling = DateParseHandling.None })
                return JToken.ReadFrom(reader);
        }

        internal static JToken Get(string[] path)
        {
            var node = Root;
            foreach (var key in path)
                node = node is JObject o ? o[key] : node is JArray a && int.TryParse(key, out int i) && i >= 0 && i < a.Count ? a[i] : null;
            return node == null || node.Type == JTokenType.Null ? null : node;
        }

        internal static void Set(string[] path, JToken value)
        {
            s_Root = With(Root, path, 0, Clean(value));
            Directory.CreateDirectory(Application.persistentDataPath);
            File.WriteAllText(File_, s_Root?.ToString(Formatting.None) ?? "null");
            foreach (var l in s_Listeners.ToArray())
                if (l.Sent && Get(l.Ref.m_Path)?.ToString(Formatting.None) != l.Last) Send(l);
        }

        // The node with value put at path[i..]; a write under a leaf replaces it, an array becomes an object keyed by index.
        static JToken With(JToken node, string[] path, int i, JToken value)
        {
            if (i == path.Length) return value;
            if (value == null && !(node is JContainer)) return node;
            var o = node as JObject ?? (node is JArray a ? new JObject(a.Select((x, k) => new JProperty(k.ToString(), x))) : new JObject());
            var child = With(o[path[i]], path, i + 1, value);
            if (child == null) o.Remove(path[i]); else o[path[i]] = child;
            return o.Count == 0 ? null : o;
        }

        static JToken Clean(JToken t)
        {
            if (t is JObject o) foreach (var p in o.Properties().ToList()) { if (Clean(p.Value) == null) p.Remove(); }
            else if (t is JArray a) foreach (var x in a) Clean(x);
            return t == null || t.Type == JTokenType.Null || t is JContainer c && !c.HasValues ? null : t;
        }

        internal static void Listen(DatabaseReference r, EventHandler<ValueChangedEventArgs> handler)
        {
            if (handler == null) return;
            var l = new Listener { Ref = r, Handler = handler };
            s_Listeners.Add(l);
            FirebaseTasks.Later(() => Send(l));
        }

        internal static void Unlisten(DatabaseReference r, EventHandler<ValueChangedEventArgs> handler)
        {
            var l = s_Listeners.Find(x => x.Handler == handler && x.Ref.m_Path.SequenceEqual(r.m_Path));
            if (l == null) return;
            l.Removed = true;
            s_Listeners.Remove(l);
        }

        static void Send(Listener l)
        {
            if (l.Removed) return;
            var value = Get(l.Ref.m_Path);
            l.Sent = true;
            l.Last = value?.ToString(Formatting.None);
            try { l.Handler(l.Ref, new ValueChangedEventArgs(new DataSnapshot(l.Ref, value?.DeepClone()))); }
            catch (Exception e) { Debug.LogException(e); }
        }
    }
}
