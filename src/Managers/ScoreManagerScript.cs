/*
 * Writes a score and a size as plain numbers into two text fields, skipping any field left
 * unassigned.
 */
using UnityEngine;
using UnityEngine.UI;

namespace CubedSnake.Managers
{
    /// <summary>
    /// Shows the local snake's score and size.
    /// </summary>
    public class ScoreManagerScript : MonoBehaviour
    {
        public static ScoreManagerScript Instance { get; private set; }

        [SerializeField]
        private Text scoreText = null;

        [SerializeField]
        private Text sizeText = null;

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

        /// <summary>
        /// Keeps nothing between calls, so each call fully replaces the text; e.g. 1250 and 7 show
        /// as "1250" and "7".
        /// </summary>
        public void UpdateVisuals(long score, uint size)
        {
            if (scoreText != null)
            {
                scoreText.text = score.ToString();
            }

            if (sizeText != null)
            {
                sizeText.text = size.ToString();
            }
        }
    }
}
