/*
 * Shared store of the scene's snake body parts and pellets, with a flag that says whether either
 * list was replaced since it was last read.
 */
using UnityEngine;

namespace CubedSnake {
    public static class AIMemory {
        public static GameObject[] AllBodyParts {
            get {
                // Reading either list clears the flag, so IsModified reports true only until the
                // next read of any list.
                isModified = false;

                if (allBodyParts == null) {
                    allBodyParts = new GameObject[0];
                }

                return allBodyParts;
            }

            set {
                // A null assignment is ignored and leaves the flag unchanged.
                if (value != null) {
                    allBodyParts = value;

                    isModified = true;
                }
            }
        }

        public static GameObject[] AllPellets {
            get {
                isModified = false;

                if (allPellets == null) {
                    allPellets = new GameObject[0];
                }

                return allPellets;
            }

            set {
                if (value != null) {
                    allPellets = value;

                    isModified = true;
                }
            }
        }

        public static bool IsModified {
            get {
                return isModified;
            }
        }

        /// <summary>
        /// Starts true so the first check reports a change before anything has been assigned.
        /// </summary>
        private static bool isModified = true;

        private static GameObject[] allBodyParts;
        private static GameObject[] allPellets;
    }
}
