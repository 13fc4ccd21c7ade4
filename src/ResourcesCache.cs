using System.Collections.Generic;
using UnityEngine;

namespace CubedSnake {
    /// <summary>
    /// Resources.Load once per path; later loads of the same path give the same object.
    /// </summary>
    public static class ResourcesCache {
        private static Dictionary<string, Object> cache = new Dictionary<string, Object>();

        public static T Load<T>(string path) where T : Object {
            Object result;

            if (!cache.TryGetValue(path, out result)) {
                result = Resources.Load<T>(path);
                cache.Add(path, result);
            }

            return result as T;
        }
    }
}
