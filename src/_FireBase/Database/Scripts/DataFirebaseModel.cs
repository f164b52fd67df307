/*
 * Keeps one player's record in a Firebase Realtime Database under "userData/<user id>", with a
 * local copy deserialized into PlayerData. InitDataBaseRef picks the database URL and obtains the
 * root reference. InitDataLocal then loads or creates the record and subscribes to later changes.
 * Reads go through reflection over the local copy, while writes serialize values to JSON at a
 * child path and report success through a callback. Every database call depends on mDatabaseRef
 * having been assigned by one of the two coroutines.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Threading.Tasks;
using Firebase;
using Firebase.Auth;
using Firebase.Database;
using Firebase.Extensions;
using Firebase.Unity.Editor;
using Newtonsoft.Json;
using UnityEngine;

public class DataFirebaseModel : MonoBehaviour
{
    /// <summary>
    /// Local copy of the user's record, replaced whole on load, on creation and on each root
    /// change; ReadData walks it.
    /// </summary>
    private PlayerData playerData;

    private DatabaseReference mDatabaseRef;
    //event listen 
    public DataEventModelTrigger OnDataEventModelTrigger = new DataEventModelTrigger();


    /// <summary>
    /// The authenticated user's id from the FireBaseAuthentication singleton, used as the first
    /// child under "userData" in every database path here.
    /// </summary>
    public string RootUserDataPath
    {
        get { return SingletonMono<FireBaseAuthentication>.instance.userID; }
    }

    public void InitDataBaseRef()
    {
        StartCoroutine("WaitEditorPermission");
    }

    /// <summary>
    /// Waits one frame, then sets the editor database URL, with a different URL in the editor than
    /// in a build, before taking the "userData" reference.
    /// </summary>
    IEnumerator WaitEditorPermission()
    {
        yield return new WaitForEndOfFrame();
        if (Application.isEditor)
        {
            FirebaseEditorExtensions.SetEditorDatabaseUrl(FirebaseApp.DefaultInstance, "https://game-data-editor.example/");
        }
        else
        {
            FirebaseEditorExtensions.SetEditorDatabaseUrl(FirebaseApp.DefaultInstance, "https://game-data-live.example/");
        }

        mDatabaseRef = FirebaseDatabase.DefaultInstance.GetReference("userData");
    }

    //register data

    public void RegisterValueChange(string path)
    {
        // Each registered path feeds HandleValueChanged, which forwards changes through
        // OnDataEventModelTrigger.
        mDatabaseRef.Child(RootUserDataPath).Child(path).ValueChanged += HandleValueChanged;
    }

    public void UnRegisterValueChange(string path)
    {
        mDatabaseRef.Child(RootUserDataPath).Child(path).ValueChanged -= HandleValueChanged;
    }

    public void UnRegisterRootValueChange()
    {
        mDatabaseRef.Child(RootUserDataPath).ValueChanged -= HandleRootValueChanged;
    }

    void HandleValueChanged(object sender, ValueChangedEventArgs args)
    {
        if (args.DatabaseError != null)
        {
            Debug.LogError(args.DatabaseError.Message);
            return;
        }

        // Rebuilds the path relative to the user node from the reference string; for a reference
        // ending in ".../userData/<id>/coins/gold" it gives "coins/gold", and it stays empty if no
        // segment equals the user id.
        string[] nodes = args.Snapshot.Reference.ToString().Split('/');
        string relativePath = string.Empty;
        bool findRoot = false;
        foreach (string node in nodes)
        {
            if (findRoot)
            {
                if (relativePath.Length > 0)
                {
                    relativePath += "/" + node;
                }
                else
                {
                    relativePath += node;
                }
            }

            if (node.CompareTo(RootUserDataPath) == 0)
            {
                findRoot = true;
            }
        }


        OnDataEventModelTrigger.Invoke(relativePath, args.Snapshot.GetRawJsonValue());
    }


    void HandleRootValueChanged(object sender, ValueChangedEventArgs args)
    {
        if (args.DatabaseError != null)
        {
            Debug.LogError(args.DatabaseError.Message);
            return;
        }


        // Ignores the snapshot in args and fetches the whole user node again; if the node no
        // longer exists, playerData keeps its old value.
        mDatabaseRef.Child(RootUserDataPath).GetValueAsync().ContinueWithOnMainThread(task =>
        {
            if (task.IsCompleted)
            {
                if (task.Result.Exists)
                {
                    DataSnapshot snapshot = task.Result;
                    playerData = JsonConvert.DeserializeObject<PlayerData>(snapshot.GetRawJsonValue());
                }
            }
        });
    }

    //init data

    public void InitDataLocal(Action<bool> callback)
    {
        StartCoroutine("LoopWaitInitData", callback);
    }

    IEnumerator LoopWaitInitData(Action<bool> callback)
    {
        BootLoadingUI.instance.SetInfo("Loading data");

        // Polls every frame until a reference exists, assigning it directly, so loading can start
        // before WaitEditorPermission has run.
        while (mDatabaseRef == null)
        {
            yield return new WaitForEndOfFrame();
            mDatabaseRef = FirebaseDatabase.DefaultInstance.GetReference("userData");
        }

        mDatabaseRef.Child(RootUserDataPath).GetValueAsync().ContinueWithOnMainThread(task =>
        {
            // Faulted or canceled loads report false; a missing snapshot or record falls through
            // to CreateNewData.
            if (task.IsFaulted || task.IsCanceled)
            {
                callback(false);
                return;
            }
            if (task.IsCompleted)
            {
                if (task.Result != null)
                {
                    if (task.Result.Exists)
                    {
                        DataSnapshot snapshot = task.Result;
                        // Subscribes to root changes only once a record is known to exist, so the
                        // handler is never attached to an empty node.
                        mDatabaseRef.Child(RootUserDataPath).ValueChanged += HandleRootValueChanged;
                        playerData = JsonConvert.DeserializeObject<PlayerData>(snapshot.GetRawJsonValue());
                        callback(true);
                    }
                    else
                    {
                        CreateNewData(callback);
                    }
                }
                else
                {
                    CreateNewData(callback);
                }
            }
            else
            {
                CreateNewData(callback);
            }
        });
    }


    /// <summary>
    /// Writes a default PlayerData as the new record and, once the write succeeds, caches that same
    /// object and subscribes to root changes.
    /// </summary>
    void CreateNewData(Action<bool> callBack)
    {
        PlayerData newPlayerData = new PlayerData();
        string jsonValue = JsonConvert.SerializeObject(newPlayerData);
        mDatabaseRef.Child(RootUserDataPath).SetRawJsonValueAsync(jsonValue).ContinueWithOnMainThread(task =>
        {
            if (task.IsFaulted)
            {
                callBack(false);
            }
            else if (task.IsCompleted)
            {
                mDatabaseRef.Child(RootUserDataPath).ValueChanged += HandleRootValueChanged;
                playerData = newPlayerData;
                callBack(true);
            }
        });
    }
    //update data

    string[] GetPath(string path)
    {
        return path.Split('/');
    }

    /// <summary>
    /// Resolves a "/"-separated path against the local copy, with each segment taken as a public
    /// field name; "stats/level" returns playerData.stats.level.
    /// </summary>
    public object ReadData(string path)
    {
        string[] paths = GetPath(path);
        List<string> paths_ = new List<string>();
        paths_.AddRange(paths);
        object dataGet;
        ReadDataBypath(paths_, out dataGet, playerData);
        return dataGet;
    }

    //recursive read data
    void ReadDataBypath(List<string> paths_, out object dataGet, object p)
    {
        Type type = p.GetType();
        System.Reflection.FieldInfo info = type.GetField(paths_[0]);
        object v = info.GetValue(p);
        if (paths_.Count == 1)
        {
            dataGet = v;
        }
        else
        {
            paths_.RemoveAt(0);
            ReadDataBypath(paths_, out dataGet, v);
        }
    }

    public void SaveDataOverWrites<T>(string path, object data, Action<bool> callBack)
    {
    }

    public void UpdateData<T>(string path, object data, Action<bool> callBack)
    {
        // The cast throws InvalidCastException when data is not a T, before anything is written.
        T convertData = (T) data;
        string jsonValue = JsonConvert.SerializeObject(convertData);
        // SetRawJsonValueAsync replaces the whole node at the path, not just the fields present in
        // the JSON.
        mDatabaseRef.Child(RootUserDataPath).Child(path).SetRawJsonValueAsync(jsonValue).ContinueWithOnMainThread(task =>
        {
            if (task.IsFaulted)
            {
                callBack(false);
            }
            else if (task.IsCompleted)
            {
                callBack(true);
            }
        });
    }

    public void UpdateDataDictionary<T1, T2>(string path, T1 key, T2 data, Action<bool> callback)
    {
        T2 data_ = data;
        string jsonValue = JsonConvert.SerializeObject(data_);
        // The key's ToString() becomes the child name, so each distinct key writes its own entry
        // under path.
        mDatabaseRef.Child(RootUserDataPath).Child(path).Child(key.ToString()).SetRawJsonValueAsync(jsonValue)
            .ContinueWithOnMainThread(task =>
            {
                if (task.IsFaulted)
                {
                    callback(false);
                }
                else if (task.IsCompleted)
                {
                    callback(true);
                }
            });
    }

    public void UpdateDataObjectDictionary<T1, T2>(string path, T1 key, T2 data, Action<bool> callback)
    {
        T2 data_ = data;
        string jsonValue = JsonConvert.SerializeObject(data_);
        // Same as UpdateDataDictionary, except that DataKeyUtilites.ToKey builds the child name
        // from the key.
        mDatabaseRef.Child(RootUserDataPath).Child(path).Child(DataKeyUtilites.ToKey(key)).SetRawJsonValueAsync(jsonValue)
            .ContinueWithOnMainThread(task =>
            {
                if (task.IsFaulted)
                {
                    callback(false);
                }
                else if (task.IsCompleted)
                {
                    callback(true);
                }
            });
    }

    void OnDisable()
    {
    }

    public void ClearAllData()
    {
        // Deletes the user's entire record in the database; the local playerData copy is left as
        // it is.
        Task task = mDatabaseRef.Child(RootUserDataPath).RemoveValueAsync();
    }
}
