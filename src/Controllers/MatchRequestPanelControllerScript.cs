using UnityEngine;
using UnityEngine.UI;

using CubedSnake.Data;
using CubedSnake.Objects;
using CubedSnake.Managers;

namespace CubedSnake.Controllers
{
    /// <summary>
    /// Represents a multiplayer match request panel on the user interface.
    /// </summary>
    public class MatchRequestPanelControllerScript : AvatarImageControllerScript
    {
        /// <summary>
        /// The <see cref="Text"/> component used to display the <see cref="MatchRequestData.Name"/> value.
        /// </summary>
        [SerializeField]
        private Text nameText;
        /// <summary>
        /// The <see cref="Text"/> component used to display the <see cref="MatchRequestData.Difficulty"/> value.
        /// </summary>
        [SerializeField]
        private Text difficultyText;
        /// <summary>
        /// The <see cref="Toggle"/> component used to detect the selection by the user in case of multiple selections.
        /// </summary>
        [SerializeField]
        private Toggle toggle;
        /// <summary>
        /// An array of <see cref="TranslationObjectScript"/> objects used to translate the enumeration values to language specific presentation.
        /// </summary>
        [SerializeField]
        private TranslationObjectScript[] difficultyTranslations;
        /// <summary>
        /// The <see cref="MatchRequestData"/> object used by the multiplayer match request panel on the user interface.
        /// </summary>
        private MatchRequestData matchRequest;
        /// <summary>
        /// Gets the <see cref="MatchRequestData"/> object used by the multiplayer match request panel on the user interface.
        /// </summary>
        public MatchRequestData MatchRequest
        {
            get
            {
                return matchRequest;
            }
        }
        /// <summary>
        /// Gets and sets a value indicating whether the panels is selected or not in case of multiple selections.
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
        /// Fills this multiplayer match request panel on the user interface with the specified <see cref="MatchRequestData"/>.
        /// </summary>
        /// <param name="matchRequest">The <see cref="MatchRequestData"/> object used by the multiplayer match request panel on the user interface.</param>
        public void Fill(MatchRequestData matchRequest)
        {
            // Stored first, so MatchRequest reflects the new request even if none of the text
            // below can be shown.
            this.matchRequest = matchRequest;
            if (nameText != null)
            {
                nameText.text = matchRequest.Name;
            }
            // Translations are indexed by the difficulty's integer value, so the array order must
            // match the enumeration order.
            if (difficultyText != null && difficultyTranslations != null)
            {
                int difficultyIndex = (int)matchRequest.Difficulty;
                // A negative or out-of-range difficulty leaves the previous difficulty text
                // unchanged, e.g. value 3 with only 3 translations.
                if (difficultyIndex >= 0 && difficultyTranslations.Length > difficultyIndex)
                {
                    TranslationObjectScript difficultyTranslation = difficultyTranslations[difficultyIndex];
                    // A null translation entry also leaves the previous text in place.
                    if (difficultyTranslation != null)
                    {
                        difficultyText.text = difficultyTranslation.ToString();
                    }
                }
            }

            // Sets the inherited GlobalUUID from the request after the texts are filled.
            GlobalUUID = matchRequest.GlobalUUID;
        }
        /// <summary>
        /// Does respond to the change event of the <see cref="Toggle"/> element of this <see cref="MatchRequestPanelControllerScript"/> object.
        /// </summary>
        /// <param name="value">Indicates whether this <see cref="MatchRequestPanelControllerScript"/> object is selected or not.</param>
        public void ValueChanged(bool value)
        {
            if (MatchRequestsManagerScript.Instance != null && (value || MatchRequestsManagerScript.Instance.CurrentSelection == this))
            {
                // A toggle turned off clears the manager's selection only while its panel is
                // current, so the order of off and on events does not matter.
                MatchRequestsManagerScript.Instance.CurrentSelection = value ? this : null;
            }
        }
    }
}
