// Stand-in for Unity's Resources: assets read from the Resources folder beside the game, one cached asset per path.
using System;
using System.Collections.Generic;
using System.IO;

namespace UnityEngine
{
    public static class Resources
    {
        private static readonly Dictionary<string, Object> cache = new Dictionary<string, Object>();

        public static T Load<T>(string path) where T : Object => Load(path, typeof(T)) as T;

        /// <summary>The asset created and filled from Resources/path.json; null when there is no such file.</summary>
        public static Object Load(string path, Type systemTypeInstance)
        {
            if (cache.TryGetValue(path, out Object cached) && cached != null)
            {
                return systemTypeInstance.IsInstanceOfType(cached) ? cached : null;
            }
            string file = Path.Combine(AppContext.BaseDirectory, "Resources", path + ".json");
            if (!File.Exists(file))
            {
                return null;
            }
            Object asset = typeof(ScriptableObject).IsAssignableFrom(systemTypeInstance)
                ? ScriptableObject.CreateInstance(systemTypeInstance)
                : (Object)Activator.CreateInstance(systemTypeInstance, true);
            JsonUtility.FromJsonOverwrite(File.ReadAllText(file), asset);
            asset.name = Path.GetFileName(path);
            cache[path] = asset;
            return asset;
        }
    }
}
