using UnityEngine;
using UnityEngine.UI;

using CubedSnake.Controllers;

namespace CubedSnake.Managers
{
    /// <summary>
    /// Shows the options (difficulty, virtual D-pad, player name) and applies and saves them.
    /// </summary>
    public class OptionsMenuManagerScript : MonoBehaviour
    {
        /// <summary>
        /// Shows the enumeration CubedSnake.EDifficulty.
        /// </summary>
        [SerializeField]
        private SelectionUIControllerScript difficultySelection;
        [SerializeField]
        private Toggle virtualDPadToggle;
        [SerializeField]
        private InputField playerNameInputField;

        /// <summary>
        /// A blank name keeps the saved one; a changed name is sent to the master server as well.
        /// </summary>
        public void SaveOptions()
        {
            if (difficultySelection != null)
            {
                SaveGame.Instance.Options.Difficulty = (EDifficulty)difficultySelection.SelectionIndex;
            }

            if (virtualDPadToggle != null)
            {
                SaveGame.Instance.Options.VirtualDPadEnabled = virtualDPadToggle.isOn;
            }

            if (playerNameInputField != null && playerNameInputField.text.Trim().Length > 0 && playerNameInputField.text != SaveGame.Instance.Options.DefaultPlayerName)
            {
                SaveGame.Instance.Options.DefaultPlayerName = playerNameInputField.text;

                CubedSnakeMasterServer.ChangeName(playerNameInputField.text);
            }

            SaveGame.Save();
        }

        private void Start()
        {
            if (difficultySelection != null)
            {
                difficultySelection.SelectionIndex = (uint)SaveGame.Instance.Options.Difficulty;
            }

            if (virtualDPadToggle != null)
            {
                virtualDPadToggle.isOn = SaveGame.Instance.Options.VirtualDPadEnabled;
            }

            if (playerNameInputField != null)
            {
                playerNameInputField.text = SaveGame.Instance.Options.DefaultPlayerName;
            }
        }
    }
}
