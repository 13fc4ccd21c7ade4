using UnityEngine;
using UnityEngine.UI;

namespace CubedSnake.Managers
{
    /// <summary>
    /// Shows the snake's current effect and the seconds it has left; nothing for no effect.
    /// </summary>
    public class EffectTextManagerScript : MonoBehaviour
    {
        public static EffectTextManagerScript Instance { get; private set; }

        [SerializeField]
        private Text text = null;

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

        public void UpdateVisuals(EEffect effect, float elapsedEffectTime, float effectTime)
        {
            if (text != null)
            {
                if (effect == EEffect.None)
                {
                    text.text = string.Empty;
                }
                else
                {
                    // For example "Ghost 4" with 3.2 of 7 seconds gone.
                    text.text = effect.ToString() + " " + Mathf.CeilToInt(effectTime - elapsedEffectTime);
                }
            }
        }
    }
}
