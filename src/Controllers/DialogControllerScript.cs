/*
 * Fills a dialog with a title, a description and a colour chosen by dialog type, and stores a
 * callback. A button calling PressButton passes its result to that callback and then destroys the
 * dialog object.
 */
using System;
using UnityEngine;
using UnityEngine.UI;

namespace CubedSnake.Controllers
{
    public class DialogControllerScript : MonoBehaviour
    {
        [SerializeField]
        private Image backgroundPanel;

        [SerializeField]
        private Image titlePanel;

        [SerializeField]
        private Text titleText;

        [SerializeField]
        private Text descriptionText;

        private Action<bool> action;

        public void Show(string title, string description, EDialogType type, Action<bool> action)
        {
            if (backgroundPanel != null && titlePanel != null)
            {
                var color = Color.white;

                // Info is cyan, Warning yellow, Error red, and any other type stays white; both
                // panels are coloured only when both are assigned.
                switch (type)
                {
                    case EDialogType.Info:
                        color = Color.cyan;
                        break;
                    case EDialogType.Warning:
                        color = new Color(1f, 1f, 0f, 1f);
                        break;
                    case EDialogType.Error:
                        color = Color.red;
                        break;
                }

                backgroundPanel.color = color;
                titlePanel.color = color;
            }

            if (titleText != null)
            {
                titleText.text = title;
            }

            if (descriptionText != null)
            {
                descriptionText.text = description;
            }

            // Replaces any earlier callback; PressButton calls it directly, so Show must have run
            // with a callback first.
            this.action = action;
        }

        public void PressButton(bool result)
        {
            action(result);
            // The whole dialog object is destroyed after the callback, so each dialog answers a
            // single press.
            Destroy(gameObject);
        }
    }
}
