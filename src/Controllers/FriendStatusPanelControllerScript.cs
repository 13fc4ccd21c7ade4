using UnityEngine;
using UnityEngine.UI;
using CubedSnake.Data;

namespace CubedSnake.Controllers
{
	/// <summary>
	/// Panel for one friend, tinted online or offline from the time the friend was last seen.
	/// </summary>
	public class FriendStatusPanelControllerScript : AvatarImageControllerScript
	{
		[SerializeField]
		private Color onlineColor;

		[SerializeField]
		private Color offlineColor;

		[SerializeField]
		private Text nameText;

		[SerializeField]
		private Toggle toggle;

		private Image backgroundImage;
		private FriendStatusData friendStatus;

		// constructor
		public FriendStatusPanelControllerScript ()
		{
		}

        // property for friends status.
		public FriendStatusData FriendStatus
		{
			get
			{
				return friendStatus; 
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

		// fills this FriendStatus panel with data.
		public void Fill (FriendStatusData friendStatus)
		{
			this.friendStatus = friendStatus;

			if (backgroundImage == null)
			{
				// Looked up once on the first Fill and reused after that; with no Image the tint
				// step is skipped.
				backgroundImage = GetComponent<Image> ();
			}

			if (nameText != null)
			{
				nameText.text = friendStatus.Name;
			}

			if (backgroundImage != null)
			{
				// Current Unix time in whole seconds, counted from 1970-01-01.
				ulong currentSeconds = (ulong)(System.DateTime.UtcNow.Subtract (new System.DateTime (1970, 1, 1))).TotalSeconds;

				Debug.Log ("timestamp: " + currentSeconds);
				Debug.Log ("friendStatus.Timestamp: " + friendStatus.Timestamp);


				// A friend counts as online for 120 seconds after their timestamp, e.g. seen at
				// 1000 shows online until the clock reaches 1120.
				backgroundImage.color = (friendStatus.Timestamp + 120) <= currentSeconds ? offlineColor : onlineColor;
			}

			GlobalUUID = friendStatus.GlobalUUID;
		}

        // Toggle onValueChanged.
		public void ValueChanged (bool value)
		{
			if (Managers.FriendsStatusManagerScript.Instance != null && (value || Managers.FriendsStatusManagerScript.Instance.CurrentSelection == this))
			{
				// Off clears the selection while this panel is the selected one, on makes it the
				// selected one.
				Managers.FriendsStatusManagerScript.Instance.CurrentSelection = value ? this : null;
			}
		}
	}
}
