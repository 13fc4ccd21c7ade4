using CubedSnake.Managers;
using CubedSnake.Managers.Input;
using UnityEngine;

namespace CubedSnake {
    /// <summary>
    /// Input from the keyboard, the touch screen and the virtual D-pad read as one.
    /// </summary>
    public static class UniversalInput {
        /// <summary>
        /// A key is held or a finger touches the screen.
        /// </summary>
        public static bool AnyKey {
            get {
                return Input.anyKey || Input.touchCount > 0;
            }
        }

        /// <summary>
        /// A key went down or a touch began this frame.
        /// </summary>
        public static bool AnyKeyDown {
            get {
                bool result = Input.anyKeyDown;

                for (int i = 0; i < Input.touchCount && !result; i++) {
                    result = Input.GetTouch(i).phase == TouchPhase.Began;
                }

                return result;
            }
        }

        /// <summary>
        /// The held arrow key or WASD key, else the touch pad's turn while a finger touches the
        /// screen (not in D-pad mode), else the D-pad's; None when none of them gives a direction.
        /// </summary>
        public static ETurn Turn {
            get {
                ETurn turn = ETurn.None;

                if (Input.GetKey(KeyCode.UpArrow) || Input.GetKey(KeyCode.W)) {
                    turn = ETurn.Up;
                } else if (Input.GetKey(KeyCode.DownArrow) || Input.GetKey(KeyCode.S)) {
                    turn = ETurn.Down;
                } else if (Input.GetKey(KeyCode.LeftArrow) || Input.GetKey(KeyCode.A)) {
                    turn = ETurn.Left;
                } else if (Input.GetKey(KeyCode.RightArrow) || Input.GetKey(KeyCode.D)) {
                    turn = ETurn.Right;
                } else if (!SaveGame.Instance.Options.VirtualDPadEnabled && Input.touchCount > 0 && TouchPadManagerScript.Instance != null && TouchPadManagerScript.Instance.Turn != ETurn.Invalid && TouchPadManagerScript.Instance.Turn != ETurn.None) {
                    // The touch pad starts out Invalid until the first drag passes its threshold,
                    // and keeps its last drag's turn, which is stale once the finger is lifted or
                    // the D-pad is on.
                    turn = TouchPadManagerScript.Instance.Turn;
                } else {
                    turn = DPadTurn;
                }

                return turn;
            }
        }

        /// <summary>
        /// The direction of the D-pad button pressed, None without a D-pad or a press.
        /// </summary>
        public static ETurn DPadTurn {
            get {
                return DPadManagerScript.Instance != null ? DPadManagerScript.Instance.Turn : ETurn.None;
            }
        }
    }
}
