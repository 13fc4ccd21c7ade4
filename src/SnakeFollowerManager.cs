/*
 * Static access to the registered SnakeFollowerManagerScript that works without one:
 * ImageRectTransform then reads null, SnakePosition reads Vector3.zero, and writes to
 * SnakePosition are ignored, so callers need no null checks.
 */
using CubedSnake.Managers;
using UnityEngine;

namespace CubedSnake {
    public static class SnakeFollowerManager {
        public static RectTransform ImageRectTransform {
            get {
                return SnakeFollowerManagerScript.Instance != null ? SnakeFollowerManagerScript.Instance.ImageRectTransform : null;
            }
        }
        public static Vector3 SnakePosition {
            get {
                return SnakeFollowerManagerScript.Instance != null ? SnakeFollowerManagerScript.Instance.SnakePosition : Vector3.zero;
            }
            set {
                if (SnakeFollowerManagerScript.Instance != null) {
                    SnakeFollowerManagerScript.Instance.SnakePosition = value;
                }
            }
        }
    }
}
