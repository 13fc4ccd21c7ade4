using UnityEngine;
using UnityEngine.UI;
using CubedSnake.Data;

namespace CubedSnake.Controllers
{
	/// <summary>
	/// Panel for one incoming friend request; its toggle drives the friend-requests manager's
	/// current selection.
	/// </summary>
	public class FriendRequestPanelControllerScript : AvatarImageControllerScript
	{
		[SerializeField]
		private Text nameText;

		[SerializeField]
		private Toggle toggle;

		private FriendRequestData friendRequest;

		//contructor
		public FriendRequestPanelControllerScript ()
		{
		}

		// property for friends request.
		public FriendRequestData FriendRequest
		{
			get
			{
				return friendRequest;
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

		// fills this FriendRequest panel with data.
		public void Fill (FriendRequestData friendRequest)
		{
			// Kept so FriendRequest returns the data this panel was last filled with.
			this.friendRequest = friendRequest;

			if (nameText != null)
			{
				nameText.text = friendRequest.Name;
			}

			Debug.Log (friendRequest.GlobalUUID);
			// Passes the requester's id to the avatar base class.
			GlobalUUID = friendRequest.GlobalUUID;
		}

		// Toggle onValueChanged.
		public void ValueChanged (bool value)
		{
			if (Managers.FriendRequestsManagerScript.Instance != null && (value || Managers.FriendRequestsManagerScript.Instance.CurrentSelection == this))
			{
				// A toggle turned off sets the selection to null only while its panel is the
				// selected one.
				Managers.FriendRequestsManagerScript.Instance.CurrentSelection = value ? this : null;
			}
		}
	}
}
