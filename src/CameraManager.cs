/*
 * Static access to the camera manager's target rotations that works when no camera manager exists.
 * Reads then return Quaternion.identity and writes are dropped, so callers need no null check.
 */
using CubedSnake.Controllers;
using UnityEngine;

namespace CubedSnake {
    public static class CameraManager {
        public static Quaternion NewRotation {
            get {
                return CameraManagerScript.Instance != null ? CameraManagerScript.Instance.NewRotation : Quaternion.identity;
            }
            set {
                if (CameraManagerScript.Instance != null) {
                    CameraManagerScript.Instance.NewRotation = value;
                }
            }
        }
        /// <summary>
        /// Passes through to the camera manager in the same way as NewRotation.
        /// </summary>
        public static Quaternion ForceRotation {
            get {
                return CameraManagerScript.Instance != null ? CameraManagerScript.Instance.ForceRotation : Quaternion.identity;
            }
            set {
                if (CameraManagerScript.Instance != null) {
                    CameraManagerScript.Instance.ForceRotation = value;
                }
            }
        }
    }
}
