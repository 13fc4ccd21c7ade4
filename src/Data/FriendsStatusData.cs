/*
 * Keeps one friends-status list behind a single backing field, so the getter's repair of a null
 * array and the setter's change flag both work on the same data.
 */
using System;
using UnityEngine;

namespace CubedSnake.Data
{
  /// <summary>
  /// Setting the list raises ValuesUpdated; the list is never null.
  /// </summary>
  [Serializable]
  public class FriendsStatusData : ANotificationsData
  {
    [SerializeField] FriendStatusData[] friendsStatus = new FriendStatusData[0];

    public FriendStatusData[] FriendsStatus
    {
      get
      {
        // Swaps a null array for an empty one, so callers can loop without a null check.
        if(friendsStatus == null)
        {
          friendsStatus = new FriendStatusData[0];
        }

        return friendsStatus;
      }
      set
      {
        friendsStatus = (value != null) ? value : new FriendStatusData[0];
        valuesUpdated = true;
      }
    }
  }
}
