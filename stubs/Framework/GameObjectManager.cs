// Replacement for the Unity framework's GameObjectManager, written from its callers: a pool of objects built
// from the views (prefabs) under Resources/UI and Resources/Prefabs; a name with no view is a blank placeholder.
// A view holds one object per line: "PATH : COMPONENTS @ X Y Z * X Y Z", PATH "." for the root, a leading
// '-' = inactive, then optionally the local position after '@' and the local scale after '*'.
using System;
using System.Collections.Generic;
using System.Globalization;
using UnityEngine;

public static class GameObjectManager
{
    private static readonly Dictionary<string, List<GameObject>> s_pool = new Dictionary<string, List<GameObject>>();
    private static readonly Dictionary<GameObject, string> s_poolNames = new Dictionary<GameObject, string>();
    private static readonly Dictionary<string, Type> s_types = new Dictionary<string, Type>();
    private static GameObject s_poolRoot;

    public static GameObject CreateGameObjectByPool(string name, GameObject parent = null)
    {
        List<GameObject> pooled;
        GameObject go;
        if (s_pool.TryGetValue(name, out pooled) && pooled.Count > 0)
        {
            go = pooled[pooled.Count - 1];
            pooled.RemoveAt(pooled.Count - 1);
        }
        else
        {
            go = Build(name);
            s_poolNames[go] = name;
        }
        go.transform.SetParent(parent == null ? null : parent.transform);
        go.SetActive(true);
        return go;
    }

    /// <summary>
    /// Answers on a later frame.
    /// </summary>
    public static void CreateGameObjectByPoolAsync(string name, Action<GameObject> callBack)
    {
        Timer.DelayCallBack(0f, objs => callBack(CreateGameObjectByPool(name)));
    }

    /// <summary>
    /// Deactivates the object and keeps it, out of the scene, for reuse.
    /// </summary>
    public static void DestroyGameObjectByPool(GameObject go)
    {
        if (s_poolRoot == null)
        {
            s_poolRoot = new GameObject("GameObjectPool");
            s_poolRoot.SetActive(false);
        }
        string name;
        if (!s_poolNames.TryGetValue(go, out name))
        {
            s_poolNames[go] = name = go.name;
        }
        List<GameObject> pooled;
        if (!s_pool.TryGetValue(name, out pooled))
        {
            s_pool[name] = pooled = new List<GameObject>();
        }
        go.SetActive(false);
        go.transform.SetParent(s_poolRoot.transform);
        if (!pooled.Contains(go))
        {
            pooled.Add(go);
        }
    }

    public static void CleanPoolByName(string name)
    {
        List<GameObject> pooled;
        if (s_pool.TryGetValue(name, out pooled))
        {
            foreach (GameObject go in pooled)
            {
                s_poolNames.Remove(go);
                UnityEngine.Object.Destroy(go);
            }
            s_pool.Remove(name);
        }
    }

    private static GameObject Build(string name)
    {
        TextAsset view = Resources.Load<TextAsset>("UI/" + name) ?? Resources.Load<TextAsset>("Prefabs/" + name);
        GameObject root = null;
        string[] lines = view == null ? new string[0] : view.text.Split('\n');
        foreach (string raw in lines)
        {
            string line = raw.Trim();
            if (line.Length == 0 || line.StartsWith("#"))
            {
                continue;
            }
            bool inactive = line.StartsWith("-");
            string[] scale = line.Split('*');
            string[] position = scale[0].Split('@');
            string[] parts = position[0].TrimStart('-').Split(new[] { ':' }, 2);
            string path = parts[0].Trim();
            List<Type> types = new List<Type>();
            if (parts.Length > 1)
            {
                foreach (string typeName in parts[1].Split(new[] { ' ' }, StringSplitOptions.RemoveEmptyEntries))
                {
                    types.Add(ResolveType(typeName));
                }
            }
            GameObject go;
            if (path == ".")
            {
                go = root = new GameObject(name, types.ToArray());
            }
            else
            {
                if (root == null)
                {
                    root = new GameObject(name);
                }
                int slash = path.LastIndexOf('/');
                Transform parent = slash < 0 ? root.transform : root.transform.Find(path.Substring(0, slash));
                go = new GameObject(path.Substring(slash + 1), types.ToArray());
                go.transform.SetParent(parent);
            }
            if (position.Length > 1)
            {
                go.transform.localPosition = ParseVector(position[1]);
            }
            if (scale.Length > 1)
            {
                go.transform.localScale = ParseVector(scale[1]);
            }
            go.SetActive(!inactive);
        }
        return root ?? new GameObject(name);
    }

    private static Vector3 ParseVector(string text)
    {
        float[] xyz = Array.ConvertAll(text.Split(new[] { ' ' }, StringSplitOptions.RemoveEmptyEntries),
            v => float.Parse(v, CultureInfo.InvariantCulture));
        return new Vector3(xyz[0], xyz[1], xyz[2]);
    }

    private static Type ResolveType(string typeName)
    {
        Type type;
        if (!s_types.TryGetValue(typeName, out type))
        {
            type = typeof(GameObjectManager).Assembly.GetType(typeName)
                ?? Array.Find(typeof(GameObjectManager).Assembly.GetTypes(), t => t.Name == typeName);
            if (type == null)
            {
                throw new ArgumentException("view component not found: " + typeName);
            }
            s_types[typeName] = type;
        }
        return type;
    }
}
