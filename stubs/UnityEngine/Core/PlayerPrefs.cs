// Stand-in for UnityEngine.PlayerPrefs (Unity engine): a JSON file under persistentDataPath, written through on every change
// and re-read when the file changes or disappears (a wiped folder is a fresh device).
using System;
using System.Collections.Generic;
using System.IO;
using Newtonsoft.Json;

namespace UnityEngine
{
    public sealed class PlayerPrefs
    {
        const string FileName = "PlayerPrefs.json";

        sealed class Entry
        {
            public string Type;
            public int Int;
            public string Text;
        }

        static Dictionary<string, Entry> s_Values = new Dictionary<string, Entry>();
        static string s_LoadedFrom;
        static DateTime s_Stamp;
        static long s_Length = -1;

        static string FilePath
        {
            get { return Path.Combine(EngineLoop.PersistentDataPath, FileName); }
        }

        static Dictionary<string, Entry> Values
        {
            get
            {
                string path = FilePath;
                FileInfo info = new FileInfo(path);
                long length = info.Exists ? info.Length : -1;
                DateTime stamp = info.Exists ? info.LastWriteTimeUtc : DateTime.MinValue;
                // Reloads whenever the file's path, size or write time has changed since it was
                // last read or written, so an edited or deleted file shows on the next access;
                // Unity reads its stored values once and does not watch them.
                if (path != s_LoadedFrom || length != s_Length || stamp != s_Stamp)
                {
                    s_Values = new Dictionary<string, Entry>();
                    if (info.Exists)
                    {
                        try
                        {
                            s_Values = JsonConvert.DeserializeObject<Dictionary<string, Entry>>(File.ReadAllText(path))
                                ?? new Dictionary<string, Entry>();
                        }
                        catch (Exception e)
                        {
                            Debug.LogWarning("PlayerPrefs file unreadable, starting empty: " + e.Message);
                        }
                    }
                    s_LoadedFrom = path;
                    s_Length = length;
                    s_Stamp = stamp;
                }
                return s_Values;
            }
        }

        static void Write()
        {
            string path = FilePath;
            File.WriteAllText(path, JsonConvert.SerializeObject(s_Values, Formatting.Indented));
            FileInfo info = new FileInfo(path);
            s_LoadedFrom = path;
            s_Length = info.Length;
            s_Stamp = info.LastWriteTimeUtc;
        }

        public static void SetInt(string key, int value)
        {
            Values[key] = new Entry { Type = "int", Int = value };
            // Writes the file on every change, unlike Unity, which keeps changes in memory and
            // writes them to disk only on Save or when the application quits.
            Write();
        }

        public static int GetInt(string key)
        {
            return GetInt(key, 0);
        }

        public static int GetInt(string key, int defaultValue)
        {
            Entry e;
            return Values.TryGetValue(key, out e) && e.Type == "int" ? e.Int : defaultValue;
        }

        public static void SetString(string key, string value)
        {
            Values[key] = new Entry { Type = "string", Text = value ?? string.Empty };
            Write();
        }

        public static string GetString(string key)
        {
            return GetString(key, string.Empty);
        }

        public static string GetString(string key, string defaultValue)
        {
            Entry e;
            return Values.TryGetValue(key, out e) && e.Type == "string" ? e.Text : defaultValue;
        }

        public static bool HasKey(string key)
        {
            return Values.ContainsKey(key);
        }

        public static void DeleteKey(string key)
        {
            if (Values.Remove(key))
            {
                Write();
            }
        }

        public static void DeleteAll()
        {
            Values.Clear();
            Write();
        }

        public static void Save()
        {
            // Reads first, so a wiped folder is saved as the fresh device it now is.
            s_Values = Values;
            Write();
        }
    }
}
