// Stand-in for UnityEngine (Unity engine): PlayerPrefs, the saved-settings store, kept in memory.
// EngineLoop.Reset clears it.
using System.Collections.Generic;

namespace UnityEngine
{
    public static class PlayerPrefs
    {
        static readonly Dictionary<string, object> s_Values = new Dictionary<string, object>();

        public static void SetInt(string key, int value) => s_Values[key] = value;
        public static void SetString(string key, string value) => s_Values[key] = value ?? string.Empty;

        /// <summary>The stored int, or defaultValue when the key is missing or holds another type.</summary>
        public static int GetInt(string key, int defaultValue) => s_Values.TryGetValue(key, out object v) && v is int i ? i : defaultValue;
        public static int GetInt(string key) => GetInt(key, 0);

        public static string GetString(string key, string defaultValue) => s_Values.TryGetValue(key, out object v) && v is string s ? s : defaultValue;
        public static string GetString(string key) => GetString(key, string.Empty);

        public static void DeleteAll() => s_Values.Clear();
        public static void Save() { }
    }
}
