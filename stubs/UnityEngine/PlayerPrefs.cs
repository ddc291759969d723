// Stand-in for Unity's engine (UnityEngine): saved preferences, kept in the text file EngineHost.prefsPath.
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Linq;

namespace UnityEngine
{
    public static class PlayerPrefs
    {
        static Dictionary<string, object> values;

        // Read from the file on first use, so saved progress survives a restart of the program.
        static Dictionary<string, object> Values
        {
            get
            {
                if (values == null)
                {
                    values = new Dictionary<string, object>();
                    if (File.Exists(EngineHost.prefsPath))
                    {
                        foreach (string[] p in File.ReadAllLines(EngineHost.prefsPath).Select(l => l.Split('\t')).Where(p => p.Length == 3))
                        {
                            values[p[0]] = p[2];
                            if (p[1] == "i")
                            {
                                values[p[0]] = int.Parse(p[2], CultureInfo.InvariantCulture);
                            }
                            else if (p[1] == "f")
                            {
                                values[p[0]] = float.Parse(p[2], CultureInfo.InvariantCulture);
                            }
                        }
                    }
                }
                return values;
            }
        }

        public static int GetInt(string key, int defaultValue) => Values.TryGetValue(key, out object v) && v is int i ? i : defaultValue;

        public static float GetFloat(string key, float defaultValue) => Values.TryGetValue(key, out object v) && v is float f ? f : defaultValue;

        public static void SetInt(string key, int value) => Values[key] = value;

        public static void SetFloat(string key, float value) => Values[key] = value;

        public static string GetString(string key, string defaultValue) => Values.TryGetValue(key, out object v) && v is string s ? s : defaultValue;

        public static void SetString(string key, string value) => Values[key] = value;

        /// <summary>
        /// Nothing reaches the file until Save is called, while Unity also writes preferences by
        /// itself when the application quits.
        /// </summary>
        public static void Save()
        {
            File.WriteAllLines(EngineHost.prefsPath, Values.Select(kv => kv.Key + "\t" + Tag(kv.Value) + "\t" + string.Format(CultureInfo.InvariantCulture, "{0}", kv.Value)));
        }

        // i, f or s: how Values reads the value back.
        static string Tag(object value)
        {
            if (value is string)
            {
                return "s";
            }
            return value is int ? "i" : "f";
        }

        internal static void Clear()
        {
            values = null;
            File.Delete(EngineHost.prefsPath);
        }
    }
}
