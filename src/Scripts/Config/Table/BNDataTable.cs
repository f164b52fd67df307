using System.Collections.Generic;
using System.Reflection;
using UnityEngine;

/// <summary>A data table: a ScriptableObject that holds its rows; a row is found by its int id.</summary>
public class BNDataTable<T> : ScriptableObject where T : class
{
    public List<T> records = new List<T>();

    private static readonly FieldInfo idField = typeof(T).GetField("id");

    public T GetRecord(int id)
    {
        return records.Find(record => (int)idField.GetValue(record) == id);
    }
}
