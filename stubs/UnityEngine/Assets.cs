// Plain stand-in of the Unity engine (UnityEngine): Resources and PlayerPrefs.
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;

namespace UnityEngine
{
    public static class Resources
    {
        internal static Dictionary<string, Object> assets = new Dictionary<string, Object>();

        /// <summary>A registered asset, or the text of Resources/path.txt beside the program.</summary>
        public static Object Load(string path, Type systemTypeInstance)
        {
            if (assets.TryGetValue(path, out Object asset) && systemTypeInstance.IsInstanceOfType(asset))
            {
                return asset;
            }
            string file = Path.Combine(AppContext.BaseDirectory, "Resources", path + ".txt");
            if (!systemTypeInstance.IsAssignableFrom(typeof(TextAsset)) || !File.Exists(file))
            {
                return null;
            }
            return new TextAsset { name = Path.GetFileName(path), text = File.ReadAllText(file) };
        }

        public static Object[] LoadAll(string path, Type systemTypeInstance)
        {
            return assets.Where(a => a.Key.StartsWith(path + "/") && systemTypeInstance.IsInstanceOfType(a.Value)).Select(a => a.Value).ToArray();
        }
    }

    /// <summary>Kept in memory; read on first use from PlayerPrefs.txt (key=value lines) and written by Save.</summary>
    public static class PlayerPrefs
    {
        internal static Dictionary<string, string> prefs;

        static string File { get { return Path.Combine(Application.persistentDataPath, "PlayerPrefs.txt"); } }

        static Dictionary<string, string> Prefs
        {
            get
            {
                if (prefs == null)
                {
                    prefs = new Dictionary<string, string>();
                    if (System.IO.File.Exists(File))
                    {
                        foreach (var line in System.IO.File.ReadAllLines(File).Where(l => l.Contains('=')))
                        {
                            prefs[line.Substring(0, line.IndexOf('='))] = line.Substring(line.IndexOf('=') + 1);
                        }
                    }
                }
                return prefs;
            }
        }

        public static bool HasKey(string key) { return Prefs.ContainsKey(key); }
        public static int GetInt(string key) { return Prefs.TryGetValue(key, out string v) && int.TryParse(v, out int i) ? i : 0; }
        public static void SetInt(string key, int value) { Prefs[key] = value.ToString(); }
        public static string GetString(string key) { return Prefs.TryGetValue(key, out string v) ? v : ""; }
        public static void SetString(string key, string value) { Prefs[key] = value; }
        /// <summary>
        /// Unity also saves PlayerPrefs when the application quits; here the file is written only
        /// by this call.
        /// </summary>
        public static void Save() { System.IO.File.WriteAllLines(File, Prefs.Select(p => p.Key + "=" + p.Value)); }
    }
}
