using System.Collections.Generic;
using UnityEngine;

namespace CubedSnake {
    /// <summary>
    /// Textures kept by name for the running game, separately with and without a mip chain.
    /// </summary>
    public static class TexturesCache {
        private static Dictionary<string, Texture2D> textures = new Dictionary<string, Texture2D>();

        private static string GetKey(string name, bool mipChain) {
            return (mipChain ? "mip:" : "nomip:") + name;
        }

        public static Texture2D Get(string name, bool mipChain) {
            Texture2D result;

            textures.TryGetValue(GetKey(name, mipChain), out result);

            return result;
        }

        public static void Add(string name, Texture2D texture, bool mipChain) {
            textures[GetKey(name, mipChain)] = texture;
        }
    }
}
