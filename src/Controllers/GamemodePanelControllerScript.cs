/*
 * Shows one game mode's name, description and icon in a toggleable panel and reports its toggle to
 * the game modes menu manager as the current selection. Fill keeps the game mode for the Gamemode
 * property, and ValueChanged is wired to the toggle's onValueChanged.
 */
using UnityEngine;
using UnityEngine.UI;
using CubedSnake.Objects;

namespace CubedSnake.Controllers
{
	public class GamemodePanelControllerScript : MonoBehaviour
	{
		[SerializeField]
		private Text gamemodeNameText;

		[SerializeField]
		private Text descriptionText;

		[SerializeField]
		private Image iconImage;

		[SerializeField]
		private Toggle toggle;

		private GamemodeObjectScript gamemode;

		public GamemodePanelControllerScript ()
		{
		}

		// true if toggle is on otherwise false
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

		public GamemodeObjectScript Gamemode
		{
			get
			{
				return gamemode;
			}
		}

		public void Fill (GamemodeObjectScript gamemode)
		{
			if (gamemodeNameText != null)
			{
				gamemodeNameText.text = gamemode.GamemodeName;
			}

			if (descriptionText != null)
			{
				descriptionText.text = gamemode.Description;
			}

			if (iconImage != null)
			{
				iconImage.sprite = gamemode.Icon;
			}

			this.gamemode = gamemode;
		}

		// Toggle onValueChanged
		public void ValueChanged (bool value)
		{
			// Switching off clears the selection only while this panel is the selected one, so
			// turning off an older panel cannot erase a newer choice.
			if (Managers.GamemodesMenuManagerScript.Instance != null && (value || Managers.GamemodesMenuManagerScript.Instance.CurrentSelection == this))
			{
				Managers.GamemodesMenuManagerScript.Instance.CurrentSelection = value ? this : null;
			}
		}
	}
}
