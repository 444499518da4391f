// Replacement for the Unity framework's RecordManager and SingleField, written from their callers:
// per-table records, each table saved as a file under Application.persistentDataPath/Record.
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using UnityEngine;

public class SingleField
{
    public string m_content;

    public SingleField(string content)
    {
        m_content = content;
    }
}

public class RecordTable : Dictionary<string, SingleField>
{
}

public static class RecordManager
{
    private static readonly Dictionary<string, RecordTable> s_records = new Dictionary<string, RecordTable>();

    private static string FilePath(string recordName)
    {
        return Path.Combine(Application.persistentDataPath, "Record", recordName + ".txt");
    }

    public static RecordTable GetData(string recordName)
    {
        RecordTable table;
        if (!s_records.TryGetValue(recordName, out table))
        {
            s_records[recordName] = table = new RecordTable();
            if (File.Exists(FilePath(recordName)))
            {
                foreach (string line in File.ReadAllLines(FilePath(recordName)))
                {
                    string[] pair = line.Split(new[] { '\t' }, 2);
                    table[pair[0]] = new SingleField(pair[1]);
                }
            }
        }
        return table;
    }

    public static string GetStringRecord(string recordName, string key, string defaultValue)
    {
        SingleField field;
        return GetData(recordName).TryGetValue(key, out field) ? field.m_content : defaultValue;
    }

    public static int GetIntRecord(string recordName, string key, int defaultValue)
    {
        return int.Parse(GetStringRecord(recordName, key, defaultValue.ToString(CultureInfo.InvariantCulture)), CultureInfo.InvariantCulture);
    }

    public static void SaveRecord(string recordName, string key, int value)
    {
        SaveRecord(recordName, key, value.ToString(CultureInfo.InvariantCulture));
    }

    public static void SaveRecord(string recordName, string key, string value)
    {
        RecordTable table = GetData(recordName);
        table[key] = new SingleField(value);
        List<string> lines = new List<string>();
        foreach (KeyValuePair<string, SingleField> pair in table)
        {
            lines.Add(pair.Key + "\t" + pair.Value.m_content);
        }
        Directory.CreateDirectory(Path.GetDirectoryName(FilePath(recordName)));
        File.WriteAllLines(FilePath(recordName), lines);
    }
}
