/*
 * Request body that names one friend request by UUID, next to the user and session UUIDs held by
 * its base.
 */
using System;
using UnityEngine;

namespace CubedSnake.Data
{
  [Serializable]
  public class RequestAcceptDeclineFriendRequestData : RequestWithSessionData
  {
    [SerializeField] string friendRequestUUID;

    public RequestAcceptDeclineFriendRequestData(string userUUID, string sessionUUID, string friendRequestUUID)
      : base(userUUID, sessionUUID)
    {
      this.friendRequestUUID = friendRequestUUID;
    }
  }
}
