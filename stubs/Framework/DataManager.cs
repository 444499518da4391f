// Replacement for the Unity framework's DataManager, DataTable and SingleData, written from their callers:
// tab-separated tables from Resources/Data (first line the column names, first column the key).
using System.Collections.Generic;
using System.Globalization;
using UnityEngine;

public class SingleData : Dictionary<string, string>
{
    public string GetString(string key)
    {
        return this[key];
    }

    public int GetInt(string key)
    {
        return int.Parse(this[key], CultureInfo.InvariantCulture);
    }

    public float GetFloat(string key)
    {
        return float.Parse(this[key], CultureInfo.InvariantCulture);
    }
}

public class DataTable : Dictionary<string, SingleData>
{
    /// <summary>
    /// The keys in file order.
    /// </summary>
    public List<string> TableIDs = new List<string>();

    public SingleData GetLineFromKey(string key)
    {
        SingleData data;
        return TryGetValue(key, out data) ? data : null;
    }
}

public static class DataManager
{
    private static readonly Dictionary<string, DataTable> s_tables = new Dictionary<string, DataTable>();

    public static DataTable GetData(string dataName)
    {
        DataTable table;
        return s_tables.TryGetValue(dataName, out table) ? table : ReGetData(dataName);
    }

    /// <summary>
    /// Reads the table again from its file.
    /// </summary>
    public static DataTable ReGetData(string dataName)
    {
        DataTable table = new DataTable();
        string[] lines = Resources.Load<TextAsset>("Data/" + dataName).text.Replace("\r", "").Split('\n');
        string[] columns = lines[0].Split('\t');
        for (int i = 1; i < lines.Length; i++)
        {
            if (lines[i].Length == 0)
            {
                continue;
            }
            string[] values = lines[i].Split('\t');
            SingleData data = new SingleData();
            for (int c = 0; c < columns.Length; c++)
            {
                data[columns[c]] = values[c];
            }
            table[values[0]] = data;
            table.TableIDs.Add(values[0]);
        }
        s_tables[dataName] = table;
        return table;
    }
}
