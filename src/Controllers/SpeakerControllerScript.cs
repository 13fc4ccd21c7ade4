/*
 * Keeps a speaker icon in step with AudioManager.IsMuted. Start and ToggleMute both refresh the
 * sprite, and ToggleMute flips the shared flag first so the icon shows the new state.
 */
using UnityEngine;
using UnityEngine.UI;

namespace CubedSnake.Controllers
{
    /// <summary>
    /// Speaker button: shows whether audio is muted and toggles it.
    /// </summary>
    public class SpeakerControllerScript : MonoBehaviour
    {
        [SerializeField]
        private Image speakerImage;
        [SerializeField]
        private Sprite unmutedSprite;
        [SerializeField]
        private Sprite mutedSprite;

        public void UpdateVisuals()
        {
            // With no Image assigned only the sprite change is skipped; ToggleMute still flips the
            // flag.
            if (speakerImage != null)
            {
                speakerImage.sprite = AudioManager.IsMuted ? mutedSprite : unmutedSprite;
            }
        }

        public void ToggleMute()
        {
            AudioManager.IsMuted = !AudioManager.IsMuted;

            UpdateVisuals();
        }

        private void Start()
        {
            UpdateVisuals();
        }
    }
}
