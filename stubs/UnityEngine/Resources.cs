// Stand-in for the Unity engine (not the engine): assets by path, registered by the host or read from Resources/ as text.
using System;
using System.Collections.Generic;
using System.IO;

namespace UnityEngine
{
    public static class Resources
    {
        internal static readonly Dictionary<string, Object> registered = new Dictionary<string, Object>();

        // Host side: a prefab (an inactive GameObject) or other asset built in code.
        public static void Register(string path, Object asset) { registered[path] = asset; }

        public static Object Load(string path) { return Load(path, typeof(Object)); }
        public static Object Load(string path, Type systemTypeInstance)
        {
            if (registered.TryGetValue(path, out Object asset) && asset && systemTypeInstance.IsInstanceOfType(asset)) return asset;
            if (!systemTypeInstance.IsAssignableFrom(typeof(TextAsset))) return null;
            foreach (string ext in new[] { ".xml", ".txt" })
            {
                string file = Path.Combine(AppContext.BaseDirectory, "Resources", path + ext);
                if (File.Exists(file)) return new TextAsset(File.ReadAllText(file)) { name = Path.GetFileName(path) };
            }
            return null;
        }

        public static void UnloadUnusedAssets() { }
    }
}
