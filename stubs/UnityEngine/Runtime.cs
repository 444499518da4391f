// Stand-in for the Unity runtime: simulated Time, Debug (to stderr), Application, PlayerPrefs (a file in
// persistentDataPath), Resources (text from the Resources folder beside the assembly; art is a blank
// placeholder carrying its name), Handheld, LayerMask and AndroidJavaClass (no Java VM here).
using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;

namespace UnityEngine
{
    public static class Time
    {
        public static float deltaTime { get; internal set; }
        public static float time { get; internal set; }
        /// <summary>
        /// Advances only by the steps given to EngineLoop.Frame, whereas Unity reads the real
        /// clock.
        /// </summary>
        public static float realtimeSinceStartup { get; internal set; }
    }

    public static class Debug
    {
        public static void Log(object message)
        {
            Console.Error.WriteLine(message);
        }

        public static void LogWarning(object message)
        {
            Console.Error.WriteLine("Warning: " + message);
        }

        public static void LogError(object message)
        {
            Console.Error.WriteLine("Error: " + message);
        }
    }

    public static class Application
    {
        /// <summary>
        /// Setting it has no effect here, while Unity caps the frame rate with it.
        /// </summary>
        public static int targetFrameRate = -1;

        public static string version
        {
            // The assembly's version cut to three parts, such as 1.2.3, instead of Unity's version
            // from the player settings.
            get { return typeof(Application).Assembly.GetName().Version.ToString(3); }
        }

        /// <summary>
        /// The folder named by GAME_SAVE_DIR, by default save/ in the working directory.
        /// </summary>
        public static string persistentDataPath
        {
            get { return Path.GetFullPath(Environment.GetEnvironmentVariable("GAME_SAVE_DIR") ?? "save"); }
        }
    }

    public static class PlayerPrefs
    {
        private static Dictionary<string, string> s_values;

        private static string FilePath
        {
            get { return Path.Combine(Application.persistentDataPath, "PlayerPrefs.txt"); }
        }

        private static Dictionary<string, string> Values
        {
            get
            {
                if (s_values == null)
                {
                    s_values = new Dictionary<string, string>();
                    if (File.Exists(FilePath))
                    {
                        foreach (string line in File.ReadAllLines(FilePath))
                        {
                            string[] pair = line.Split('\t');
                            s_values[pair[0]] = pair[1];
                        }
                    }
                }
                return s_values;
            }
        }

        public static bool HasKey(string key)
        {
            return Values.ContainsKey(key);
        }

        public static int GetInt(string key, int defaultValue = 0)
        {
            string value;
            return Values.TryGetValue(key, out value) ? int.Parse(value, CultureInfo.InvariantCulture) : defaultValue;
        }

        public static string GetString(string key, string defaultValue = "")
        {
            string value;
            return Values.TryGetValue(key, out value) ? value : defaultValue;
        }

        public static void SetInt(string key, int value)
        {
            Values[key] = value.ToString(CultureInfo.InvariantCulture);
        }

        public static void SetString(string key, string value)
        {
            Values[key] = value;
        }

        /// <summary>
        /// Nothing reaches the file until this is called, while Unity also writes PlayerPrefs when
        /// the application quits.
        /// </summary>
        public static void Save()
        {
            Directory.CreateDirectory(Application.persistentDataPath);
            List<string> lines = new List<string>();
            foreach (KeyValuePair<string, string> pair in Values)
            {
                lines.Add(pair.Key + "\t" + pair.Value);
            }
            File.WriteAllLines(FilePath, lines);
        }
    }

    public class TextAsset : Object
    {
        public string text;
    }

    public class Texture : Object
    {
    }

    public class Sprite : Object
    {
    }

    public class Font : Object
    {
    }

    public class Material : Object
    {
        public Texture mainTexture;
    }

    public static class Resources
    {
        /// <summary>
        /// A TextAsset from Resources/PATH.txt beside the assembly (null when there is none);
        /// any other type is a blank placeholder named PATH (there is no art here).
        /// </summary>
        public static Object Load(string path, Type systemTypeInstance)
        {
            if (systemTypeInstance == typeof(TextAsset))
            {
                string file = Path.Combine(AppContext.BaseDirectory, "Resources", path + ".txt");
                return File.Exists(file) ? new TextAsset { name = Path.GetFileName(path), text = File.ReadAllText(file) } : null;
            }
            // A missing asset still yields a placeholder here, whereas Unity returns null.
            Object placeholder = (Object)Activator.CreateInstance(systemTypeInstance, true);
            placeholder.name = path;
            return placeholder;
        }

        public static T Load<T>(string path) where T : Object
        {
            return (T)Load(path, typeof(T));
        }
    }

    public class Renderer : Component
    {
        private Material m_material;

        public Material material
        {
            // A blank Material made on first access, whereas Unity's material property clones the
            // shared material.
            get { return m_material ?? (m_material = new Material()); }
        }
    }

    public class Animator : Behaviour
    {
        /// <summary>
        /// The state last asked for (there is no animation to play).
        /// </summary>
        public string stateName { get; private set; }

        public void CrossFade(string stateName, float normalizedTransitionDuration)
        {
            // The transition duration is ignored and the state is set at once.
            this.stateName = stateName;
        }
    }

    public static class Handheld
    {
        public static void Vibrate()
        {
            Debug.Log("Handheld.Vibrate");
        }
    }

    public static class LayerMask
    {
        /// <summary>
        /// Unity's built-in layers.
        /// </summary>
        public static int NameToLayer(string layerName)
        {
            switch (layerName)
            {
                case "Default": return 0;
                case "TransparentFX": return 1;
                case "Ignore Raycast": return 2;
                case "Water": return 4;
                case "UI": return 5;
                // Layers defined in the project's settings give -1 here, unlike Unity.
                default: return -1;
            }
        }
    }

    /// <summary>
    /// There is no Java VM here: each static call is logged and answers its type's default.
    /// </summary>
    public class AndroidJavaClass
    {
        private readonly string m_className;

        public AndroidJavaClass(string className)
        {
            m_className = className;
        }

        public void CallStatic(string methodName, params object[] args)
        {
            Debug.Log("AndroidJavaClass " + m_className + "." + methodName + " (no Java VM)");
        }

        public T CallStatic<T>(string methodName, params object[] args)
        {
            CallStatic(methodName, args);
            return default(T);
        }
    }
}
