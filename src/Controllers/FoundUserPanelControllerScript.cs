using UnityEngine;
using UnityEngine.UI;
using CubedSnake.Data;

namespace CubedSnake.Controllers
{
	/// <summary>
	/// Panel for one found user; its toggle makes it the find-users manager's current selection.
	/// </summary>
	public class FoundUserPanelControllerScript : AvatarImageControllerScript
	{
		[SerializeField]
		private Text nameText;

		[SerializeField]
		private Toggle toggle;

		private FoundUserData foundUser;

		// contructor
		public FoundUserPanelControllerScript ()
		{
		}

		// property for foundUser.
		public FoundUserData FoundUser
		{
			get
			{
				return foundUser;
			}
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

		// fills this foundUser panel with data.
		public void Fill (FoundUserData foundUser)
		{
			// The data is stored before the null check on the text, so FoundUser is set even when
			// no name text is wired.
			this.foundUser = foundUser;

			if (nameText != null)
			{
				nameText.text = foundUser.Name;
			}

			// Passes the user's id to the avatar base class.
			GlobalUUID = foundUser.GlobalUUID;
		}

		// Toggle onValueChanged
		public void ValueChanged (bool value)
		{
			if (Managers.FindUsersManagerScript.Instance != null && (value || Managers.FindUsersManagerScript.Instance.CurrentSelection == this))
			{
				// Turning the toggle off clears the selection while this panel is the selected one,
				// so the manager holds a panel only while its toggle is on.
				Managers.FindUsersManagerScript.Instance.CurrentSelection = value ? this : null;
			}
		}
	}
}
