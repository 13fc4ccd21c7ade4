using UnityEngine;
using UnityEngine.UI;

using CubedSnake.Objects;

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

        /// <summary>
        /// Indexed by the EEffect value; a missing entry shows the value's name.
        /// </summary>
        [SerializeField]
        private TranslationObjectScript[] effectTranslations = null;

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
                    int effectIndex = (int)effect;
                    string effectName = effectTranslations != null && effectTranslations.Length > effectIndex && effectTranslations[effectIndex] != null ? effectTranslations[effectIndex].ToString() : effect.ToString();

                    // For example "Ghost 4" with 3.2 of 7 seconds gone.
                    text.text = effectName + " " + Mathf.CeilToInt(effectTime - elapsedEffectTime);
                }
            }
        }
    }
}
