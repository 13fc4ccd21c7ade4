/*
 * Binds one music title to its entry in the music menu and reports the entry's toggle to the music
 * menu manager. Fill stores the title and copies its title, description and author into whichever
 * Text fields are assigned. ValueChanged, the toggle's change handler, makes this entry the
 * manager's current selection when it is switched on.
 */
using UnityEngine;
using UnityEngine.UI;

using CubedSnake.Objects;
using CubedSnake.Managers;

namespace CubedSnake.Controllers
{
    public class MusicMenuItemPanelControllerScript : MonoBehaviour
    {
        [SerializeField]
        private Text titleText;
        [SerializeField]
        private Text descriptionText;
        [SerializeField]
        private Text authorText;
        [SerializeField]
        private Toggle toggle;

        private MusicTitleObjectScript musicTitle;

        public MusicTitleObjectScript MusicTitle
        {
            get
            {
                return musicTitle;
            }
        }

        /// <summary>
        /// Reads as false and ignores writes when no toggle is assigned.
        /// </summary>
        public bool IsOn
        {
            get
            {
                return toggle != null ? toggle.isOn : false;
            }
            set
            {
                if (toggle != null)
                {
                    toggle.isOn = value;
                }
            }
        }
        /// <summary>
        /// musicTitle must not be null when any of the three Text fields is assigned, since its
        /// members are read without a check.
        /// </summary>
        public void Fill(MusicTitleObjectScript musicTitle)
        {
            this.musicTitle = musicTitle;

            if (titleText != null)
            {
                titleText.text = musicTitle.Title;
            }
            if (descriptionText != null)
            {
                descriptionText.text = musicTitle.Description;
            }
            if (authorText != null)
            {
                authorText.text = musicTitle.Author;
            }
        }

        /// <summary>
        /// Does nothing when no music menu manager instance exists.
        /// </summary>
        public void ValueChanged(bool value)
        {
            if (MusicMenuManagerScript.Instance != null && (value || MusicMenuManagerScript.Instance.CurrentSelection == this))
            {
                // Turning an entry off clears the manager's selection only while that entry is
                // current, so a late off-event of the previous entry keeps the new selection.
                MusicMenuManagerScript.Instance.CurrentSelection = value ? this : null;
            }
        }
    }
}
