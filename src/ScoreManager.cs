/*
 * Forwards score and size to the registered ScoreManagerScript; without one, the update is
 * dropped.
 */
using CubedSnake.Managers;

namespace CubedSnake {
    public static class ScoreManager {
        public static void UpdateVisuals(long score, uint size) {
            if (ScoreManagerScript.Instance != null) {
                ScoreManagerScript.Instance.UpdateVisuals(score, size);
            }
        }
    }
}
