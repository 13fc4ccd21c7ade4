/*
 * Forwards both times to the registered MultiColorManagerScript, and quietly drops the call when
 * none is registered.
 */
using CubedSnake.Managers;

namespace CubedSnake {
    public static class MultiColorManager {
        public static void UpdateVisuals(float multiColorTime, float elapsedMultiColorTime) {
            if (MultiColorManagerScript.Instance != null) {
                MultiColorManagerScript.Instance.UpdateVisuals(multiColorTime, elapsedMultiColorTime);
            }
        }
    }
}
