/*
 * Turns a drag of the first touch into a turn direction (Up, Down, Left or Right) and shows it as
 * an on-screen joystick, or shows a D-pad instead when the saved options enable the virtual D-pad.
 * Update drives each step from the touch phase: Began spawns the joystick and records its centre,
 * Moved adds the drag to deltaPosition, updates the turn and moves the knob, and Ended or Canceled
 * removes the joystick. The D-pad is switched on or off every frame from the saved option, whether
 * or not a touch is present.
 */
using CubedSnake.Data;
using CubedSnake.Managers.Input;
using UnityEngine;

namespace CubedSnake.Managers
{
    public class TouchPadManagerScript : MonoBehaviour
    {
        /// <summary>
        /// Holds the last direction set by HandleInput; the code here never sets it back to
        /// Invalid, so it persists after the finger lifts.
        /// </summary>
        public ETurn Turn { get { return turn; } }

        [SerializeField] GameObject joystickAsset = null;
        [SerializeField] GameObject dPadAsset = null;

        /// <summary>
        /// Pixel radius the knob may travel; a turn triggers at distance * triggerScale, which with
        /// the defaults is 64 * 0.75 = 48.
        /// </summary>
        [SerializeField] float distance = 64.0f;
        [SerializeField] float triggerScale = 0.75f;

        ETurn turn = ETurn.Invalid;

        Vector2 initialPosition = Vector2.zero;
        Vector2 deltaPosition = Vector2.zero;

        RectTransform baseJoystickRectTransform = null;
        RectTransform joystickRectTransform = null;

        RectTransform dPadRectTransform = null;

        RectTransform rectTransform = null;

        /// <summary>
        /// Also clears both vectors, so the next drag starts from zero rather than adding to the
        /// previous one.
        /// </summary>
        private void DestroyJoystick()
        {
            initialPosition = Vector3.zero;
            deltaPosition = Vector3.zero;

            if (joystickRectTransform != null)
            {
                Destroy(joystickRectTransform.gameObject);
                joystickRectTransform = null;
            }

            if (baseJoystickRectTransform != null)
            {
                Destroy(baseJoystickRectTransform.gameObject);
                baseJoystickRectTransform = null;
            }
        }

        private void SpawnJoystick()
        {
            // Clears any joystick still on screen before building a new one.
            DestroyJoystick();

            if (joystickAsset != null && rectTransform != null)
            {
                // No joystick is built while the virtual D-pad is enabled; a missing SaveGame
                // counts as disabled.
                if (SaveGame.Instance == null || SaveGame.Instance.Options.VirtualDPadEnabled == false)
                {
                    GameObject baseGO = Instantiate(joystickAsset);
                    if (baseGO != null)
                    {
                        RectTransform baseRT = baseGO.GetComponent<RectTransform>();
                        if (baseRT != null)
                        {
                            // Base and knob are two instances of the same asset; any partial
                            // failure destroys what was already created, so the fields stay null.
                            GameObject topGO = Instantiate(joystickAsset);
                            if (topGO != null)
                            {
                                RectTransform topRT = topGO.GetComponent<RectTransform>();
                                if (topRT != null)
                                {
                                    // The base is parented first, so the knob becomes the later
                                    // sibling and draws on top of it.
                                    baseRT.SetParent(rectTransform, false);
                                    topRT.SetParent(rectTransform, false);

                                    baseJoystickRectTransform = baseRT;
                                    joystickRectTransform = topRT;
                                }
                                else
                                {
                                    Destroy(baseGO);
                                    Destroy(topGO);
                                }
                            }
                            else
                            {
                                Destroy(baseGO);
                            }
                        }
                        else
                        {
                            Destroy(baseGO);
                        }
                    }
                }
            }
        }

        private void UpdateJoystick()
        {
            if (joystickRectTransform != null)
            {
                // Clamps the knob to the circle of radius distance: a drag of (0,100) has squared
                // length 10000 > 4096, so the knob sits at initialPosition + (0,64).
                joystickRectTransform.anchoredPosition = initialPosition + (deltaPosition.sqrMagnitude > distance * distance ? deltaPosition.normalized * distance : deltaPosition);
            }
            if (baseJoystickRectTransform != null)
            {
                baseJoystickRectTransform.anchoredPosition = initialPosition;
            }
        }

        private void HandleInput()
        {
            if (SaveGame.Instance == null || SaveGame.Instance.Options.VirtualDPadEnabled == false)
            {
                // The larger axis wins, and a tie goes to the horizontal branch; e.g. a drag of
                // (30,-50) gives 3400 > 2304 with y < 0, so the turn is Down.
                if (Mathf.Abs(deltaPosition.y) > Mathf.Abs(deltaPosition.x))
                {
                    // Compared as squared lengths to avoid a square root.
                    if (deltaPosition.sqrMagnitude > (distance * triggerScale) * (distance * triggerScale))
                    {
                        if (deltaPosition.y > 0.0f)
                        {
                            turn = ETurn.Up;
                        }
                        else
                        {
                            turn = ETurn.Down;
                        }
                    }
                }
                else
                {
                    if (deltaPosition.sqrMagnitude > (distance * triggerScale) * (distance * triggerScale))
                    {
                        // A drag with x of exactly 0 reaches this branch only if y is also 0,
                        // which fails the threshold.
                        if (deltaPosition.x < 0.0f)
                        {
                            turn = ETurn.Left;
                        }
                        else
                        {
                            turn = ETurn.Right;
                        }
                    }
                }
            }
        }

        private void EnableDPad(bool enable)
        {
            if (enable)
            {
                // The null check on dPadRectTransform keeps this per-frame call from creating more
                // than one D-pad.
                if (rectTransform != null && dPadRectTransform == null && dPadAsset != null)
                {
                    GameObject dPadGO = Instantiate(dPadAsset);
                    if (dPadGO != null)
                    {
                        dPadRectTransform = dPadGO.GetComponent<RectTransform>();
                        if (dPadRectTransform == null)
                        {
                            Destroy(dPadGO);
                        }
                        else
                        {
                            dPadRectTransform.SetParent(rectTransform, false);
                        }
                    }
                }
            }
            else
            {
                if (dPadRectTransform != null)
                {
                    Destroy(dPadRectTransform.gameObject);
                    dPadRectTransform = null;
                }
            }
        }

        void OnEnable()
        {
            // The first enabled instance becomes Instance; later ones leave it unchanged.
            if (Instance == null)
            {
                Instance = this;
            }
        }

        void OnDisable()
        {
            // Clears Instance only when this object holds it, so disabling another copy has no
            // effect.
            if (Instance == this)
            {
                Instance = null;
            }
        }

        void Start()
        {
            rectTransform = GetComponent<RectTransform>();
        }

        void Update()
        {
            // Touch handling does nothing until Start has cached the RectTransform, or if this
            // object has none.
            if (rectTransform != null)
            {
                if (UnityEngine.Input.touchCount > 0)
                {
                    // Only the first touch is read; the Stationary phase falls through the switch
                    // unchanged.
                    Touch touch = UnityEngine.Input.touches[0];
                    switch (touch.phase)
                    {
                        case TouchPhase.Began:
                            SpawnJoystick();
                            // Shifts the screen-space touch by half the rect's size: with a
                            // 1920x1080 rect, a touch at (960,540) gives (0,0).
                            initialPosition = touch.position - new Vector2(rectTransform.rect.width, rectTransform.rect.height) * 0.5f;
                            UpdateJoystick();
                            break;
                        case TouchPhase.Moved:
                            deltaPosition += touch.deltaPosition;
                            HandleInput();
                            UpdateJoystick();
                            break;
                        case TouchPhase.Ended:
                        case TouchPhase.Canceled:
                            // Removing the joystick leaves Turn holding the last direction.
                            DestroyJoystick();
                            break;
                    }
                }
            }

            // Independently enable VirtualDPad
            EnableDPad(SaveGame.Instance != null ? SaveGame.Instance.Options.VirtualDPadEnabled : false);
        }

        public static TouchPadManagerScript Instance { get; private set; }
    }
}
