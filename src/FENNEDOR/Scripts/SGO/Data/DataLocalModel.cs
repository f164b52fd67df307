/*
 * Keeps the player's save data in memory as one PlayerData tree and stores it as JSON under the
 * PlayerPrefs key "DATA". Every public read or write first calls LoadData, which fills playerData
 * from PlayerPrefs only once, or builds and saves a fresh tree when the key is missing. Callers
 * name a value by a slash-separated path of public field names. Recursive helpers walk that path
 * by reflection, one field per step, and then read, replace, upsert a list element by uuid, or
 * upsert a dictionary entry. Each write saves the whole tree, runs the callback if one is given,
 * and only then raises OnDataEventModelTrigger with the path and the new value as JSON.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using UnityEngine;
using Newtonsoft.Json;

[Serializable]
public class DataObject{
    public string uuid;

    /// <summary>
    /// Each new instance gets a fresh GUID string. When Newtonsoft deserializes a saved object it
    /// runs this constructor first and then overwrites uuid with the stored value.
    /// </summary>
    public DataObject(){
        uuid = System.Guid.NewGuid().ToString();
    }
}

public class DataLocalModel : MonoBehaviour {
    /// <summary>
    /// Cached root of all saved data. It is null until the first LoadData call, and after that it
    /// is reused and never reloaded from PlayerPrefs.
    /// </summary>
    PlayerData playerData;

    /// <summary>
    /// Listeners receive the written path and the JSON of the written value after each update.
    /// </summary>
    public DataEventModelTrigger OnDataEventModelTrigger = new DataEventModelTrigger();

    private string[] GetPath(string path){
        // Splits on '/' with no trimming. A segment that names no public field makes GetField
        // return null, and the next GetValue throws.
        return path.Split(new char[] { '/' });
    }

    /// <summary>
    /// Example: "playerInfoData/currentUserLevel" becomes ["playerInfoData","currentUserLevel"].
    /// The first step reads playerData.playerInfoData, and the second reads its currentUserLevel
    /// and returns it boxed as object.
    /// </summary>
    public object ReadData(string path){
        LoadData();

        string[] pathBuilder = GetPath(path);
        List<string> paths = new List<string>();
        paths.AddRange(pathBuilder);

        object dataGet;
        ReadDataBypath(paths, out dataGet, playerData);

        return dataGet;
    }

    /// <summary>
    /// Consumes paths_ from the front, so the list shrinks with each step. ReadData builds a fresh
    /// list for every call. GetField only finds public fields.
    /// </summary>
    private void ReadDataBypath(List<string> paths_, out object dataGet, object p){
        Type type2 = p.GetType();
        FieldInfo fieldInfo = type2.GetField(paths_[0]);
        object data2 = fieldInfo.GetValue(p);

        if (paths_.Count == 1){
            dataGet = data2;

        }else{
            paths_.RemoveAt(0);
            ReadDataBypath(paths_, out dataGet, data2);

        }
    }

    /// <summary>
    /// The last field on the path must accept a T, or SetValue throws. The callback fires before
    /// the event is raised.
    /// </summary>
    public void UpdateData<T>(string path, T dataNew, Action<bool> callback){
        LoadData();

        string[] pathBuilder = GetPath(path);
        List<string> paths = new List<string>();
        paths.AddRange(pathBuilder);

        UpdateDataBypath<T>(paths, playerData, dataNew, callback);

        //Save
        string dataJson = JsonConvert.SerializeObject(dataNew);
        OnDataEventModelTrigger.Invoke(path, dataJson);

    }

    /// <summary>
    /// When one name is left, it assigns to that field on the current parent object instead of
    /// reading further. All intermediate PlayerData members are classes, so this change lands in
    /// the cached tree.
    /// </summary>
    private void UpdateDataBypath<T>(List<string> paths, object data, object datanew, Action<bool> callback) {
        Type type = data.GetType();
        FieldInfo fieldInfo = type.GetField(paths[0]);
        object data2 = fieldInfo.GetValue(data);     //parent component if have 
        if (paths.Count == 1){
            data2 = (T)datanew;      //current component = changeComponent

            fieldInfo.SetValue(data, data2);

            //Save
            SaveData();

            if (callback != null)
                callback(true);
            
        }else{
            paths.RemoveAt(0);
            UpdateDataBypath<T>(paths, data2, datanew, callback);

        }
    }

    /// <summary>
    /// The path must end at a List&lt;T&gt; field. The element is upserted by its uuid.
    /// </summary>
    public void UpdateDataArray<T>(string path, T dataNew, Action callback, bool isArray) where T : DataObject{
        LoadData();

        string[] pathBuilder = GetPath(path);
        List<string> paths = new List<string>();
        paths.AddRange(pathBuilder);

        UpdateDataArrayBypath(paths, playerData, dataNew, callback);

        //Save
        string dataJson = JsonConvert.SerializeObject(dataNew);
        OnDataEventModelTrigger.Invoke(path, dataJson);

    }

    private void UpdateDataArrayBypath<T>(List<string> paths, object data, T datanew, Action callback) where T : DataObject {
        Type type = data.GetType();
        FieldInfo fieldInfo = type.GetField(paths[0]);
        object data2 = fieldInfo.GetValue(data);     //parent component if have 

        if (paths.Count == 1)
        {
            // The field is cast directly to List<T>, so T must be the list's exact element type.
            var array = (List<T>)data2;
            var clone_ = array.Where(w => w.uuid == datanew.uuid).FirstOrDefault();
            if (clone_ != null)
            {
                // With entries A and B, a datanew that carries B's uuid replaces B in place and
                // Count stays 2. An unknown uuid goes to the else branch and is appended, making
                // Count 3.
                for (int i = 0; i < array.Count; i++)
                    if (array[i].uuid == datanew.uuid)
                        array[i] = datanew;

            }
            else
            {
                array.Add(datanew);
            }

            // Writes back the same list instance that was just modified.
            fieldInfo.SetValue(data, array);

            //Save
            SaveData();

            if (callback != null)
                callback();
        }
        else
        {
            paths.RemoveAt(0);
            UpdateDataArrayBypath<T>(paths, data2, datanew, callback);
        }
    }

    /// <summary>
    /// Example: path "playerCampaignData/dicCampaignData" with key "2" saves the entry and raises
    /// the event with "playerCampaignData/dicCampaignData/2".
    /// </summary>
    public void UpdateDataDictionary<T1, T2>(string path, T1 key, T2 dataNew, Action<bool> callback) {
        LoadData();

        string[] pathBuilder = GetPath(path);
        List<string> paths = new List<string>();
        paths.AddRange(pathBuilder);

        UpdateDataDictionaryBypath<T1, T2>(paths, key, playerData, dataNew, callback);

        //Save
        string dataJson = JsonConvert.SerializeObject(dataNew);
        OnDataEventModelTrigger.Invoke(path + "/" + key.ToString(), dataJson);
    }


    private void UpdateDataDictionaryBypath<T1, T2>(List<string> paths, T1 key, object data, T2 datanew, Action<bool> callback) {
        Type type = data.GetType();
        FieldInfo fieldInfo = type.GetField(paths[0]);
        object data2 = fieldInfo.GetValue(data);     //parent component if have

        if (paths.Count == 1){
            // T1 and T2 must be the dictionary's exact key and value types for this cast to
            // succeed.
            var dicSceneData = (Dictionary<T1, T2>)data2;
            // Overwrites an existing key, otherwise inserts it.
            if (dicSceneData.ContainsKey(key))
                dicSceneData[key] = datanew;
            else
                dicSceneData.Add(key, datanew);
            
            fieldInfo.SetValue(data, dicSceneData);

            //Save
            SaveData();

            if (callback != null)
                callback(true);

        }else{
            paths.RemoveAt(0);
            UpdateDataDictionaryBypath<T1, T2>(paths, key, data2, datanew, callback);

        }
    }

    private void SaveData(){
        // Serializes the entire tree, so every single update rewrites the full JSON string.
        string dataJson = JsonConvert.SerializeObject(playerData);
        PlayerPrefs.SetString("DATA", dataJson);
    }

    private void LoadData(){
        if(playerData == null){
            // On a first run there is no key, so a default PlayerData is created and saved at
            // once.
            if(PlayerPrefs.HasKey("DATA")){
                var dataJson = PlayerPrefs.GetString("DATA");
                playerData = JsonConvert.DeserializeObject<PlayerData>(dataJson);
            }else{
                playerData = new PlayerData();
                SaveData();
            }
                
            
        }

    }

    /// <summary>
    /// Makes a final save of the cached tree when the application quits.
    /// </summary>
    private void OnApplicationQuit(){
        SaveData();
    }

}
