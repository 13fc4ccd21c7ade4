/*
 * Forwards effect timing to the scene's effect text manager, and does nothing when none exists.
 */
using CubedSnake.Managers;

namespace CubedSnake {
    public static class EffectTextManager {
        public static void UpdateVisuals(EEffect effect, float elapsedEffectTime, float effectTime) {
            if (EffectTextManagerScript.Instance != null) {
                EffectTextManagerScript.Instance.UpdateVisuals(effect, elapsedEffectTime, effectTime);
            }
        }
    }
}
