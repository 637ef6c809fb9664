// Stand-in for the Unity engine (not the engine): saved preferences, kept in memory.
using System.Collections.Generic;

namespace UnityEngine
{
    public static class PlayerPrefs
    {
        static readonly Dictionary<string, int> ints = new Dictionary<string, int>();

        public static int GetInt(string key, int defaultValue = 0) { return ints.TryGetValue(key, out int v) ? v : defaultValue; }
        public static void SetInt(string key, int value) { ints[key] = value; }
        public static void DeleteAll() { ints.Clear(); }
        public static void Save() { }
    }
}
