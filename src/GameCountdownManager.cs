/*
 * Passes the countdown tick count to the scene's countdown display, and is skipped when none
 * exists.
 */
using CubedSnake.Managers;

namespace CubedSnake {
    public static class GameCountdownManager {
        public static void UpdateVisuals(uint countdownTicks) {
            if (GameCountdownManagerScript.Instance != null) {
                GameCountdownManagerScript.Instance.UpdateVisuals(countdownTicks);
            }
        }
    }
}
