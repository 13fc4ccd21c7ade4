using System;
using UnityEngine;

namespace CubedSnake.Data
{
  /// <summary>
  /// A request about another user (friend request, unfriend), named by the user's global UUID.
  /// </summary>
  [Serializable]
  public class RequestWithFriendData : RequestWithSessionData
  {
    [SerializeField] string globalUUID;

    public RequestWithFriendData(string userUUID, string sessionUUID, string globalUUID)
      : base(userUUID, sessionUUID)
    {
      this.globalUUID = globalUUID;
    }
  }
}
