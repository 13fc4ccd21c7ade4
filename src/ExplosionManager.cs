/*
 * Plays the explosion effect at a position through the scene's explosion manager, if one exists.
 */
using CubedSnake.Managers;
using UnityEngine;

namespace CubedSnake {
    public static class ExplosionManager {
        public static void PlayEffect(Vector3 position) {
            if (ExplosionManagerScript.Instance != null) {
                ExplosionManagerScript.Instance.PlayEffect(position);
            }
        }
    }
}
