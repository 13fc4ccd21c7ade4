/*
 * Shows the current game countdown value and plays a tick animation each time that value is pushed
 * in through UpdateVisuals; at zero it shows the go text instead of a number.
 */
using CubedSnake.Objects;
using UnityEngine;
using UnityEngine.UI;

namespace CubedSnake.Managers
{
    public class GameCountdownManagerScript : MonoBehaviour
    {
        /// <summary>
        /// Held by the first enabled instance and released only when that instance is disabled.
        /// </summary>
        public static GameCountdownManagerScript Instance { get; private set; }

        [SerializeField]
        private Text text = null;

        [SerializeField]
        private Animator textAnimator = null;

        [SerializeField]
        private TranslationObjectScript goTranslation = null;

        private void OnEnable()
        {
            if (Instance == null)
            {
                Instance = this;
            }
        }

        private void OnDisable()
        {
            if (Instance == this)
            {
                Instance = null;
            }
        }

        public void UpdateVisuals(uint countdownTicks)
        {
            if (text != null)
            {
                // E.g. 3 shows "3", while 0 shows the translation's text, or "GO!" when no
                // translation is set.
                text.text = countdownTicks != 0 ? countdownTicks.ToString() : (goTranslation != null ? goTranslation.ToString() : "GO!");
            }

            if (textAnimator != null)
            {
                textAnimator.StopPlayback();
                // Played on every update so each new value gets the tick animation.
                textAnimator.Play("Tick");
            }
        }

    }
}
