/*
 * Returns to the main menu scene on any input reported by UniversalInput.AnyKey, except while an
 * ad is showing.
 */
using UnityEngine;

using CubedSnake;

namespace CubedSnake
{
    public class IntroManagerScript : MonoBehaviour
    {
        void Update()
        {
            if (!Utils.IsShowingAd && UniversalInput.AnyKey)
            {
                LoadingSceneManager.LoadScene("MainMenuScene");
            }
        }
    }
}
