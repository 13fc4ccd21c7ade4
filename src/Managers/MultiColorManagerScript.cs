/*
 * Draws the MultiColor label in the phase's colour with the whole seconds left, given the phase
 * length and the time already gone.
 */
using UnityEngine;
using UnityEngine.UI;

namespace CubedSnake.Managers
{
    /// <summary>
    /// Shows the MultiColor phase, green or red, in its colour with the seconds left.
    /// </summary>
    public class MultiColorManagerScript : MonoBehaviour
    {
        public static MultiColorManagerScript Instance { get; private set; }

        [SerializeField]
        private Text text = null;

        [SerializeField]
        private Color greenColor = Color.green;

        [SerializeField]
        private Color redColor = Color.red;

        /// <summary>
        /// Only the first enabled instance becomes Instance, and only that instance clears it
        /// again.
        /// </summary>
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

        public void UpdateVisuals(float multiColorTime, float elapsedMultiColorTime)
        {
            if (text != null)
            {
                // The phase comes from GameManager.MultiColorIsGreen, not from the arguments;
                // CeilToInt rounds up, so 0.2 s left still shows 1.
                bool isGreen = GameManager.MultiColorIsGreen;

                // For example "Green 5" with 4.5 of 9 seconds gone.
                text.text = (isGreen ? "Green" : "Red") + " " + Mathf.CeilToInt(multiColorTime - elapsedMultiColorTime);
                text.color = isGreen ? greenColor : redColor;
            }
        }
    }
}
