/*
 * Carries the received friend requests as notifications, on top of the ANotificationsData base
 * whose valuesUpdated flag it sets.
 */
using System;
using UnityEngine;

namespace CubedSnake.Data
{
  /// <summary>
  /// Setting the list raises ValuesUpdated; the list is never null.
  /// </summary>
  [Serializable]
  public class FriendRequestsData : ANotificationsData
  {
    [SerializeField] FriendRequestData[] friendRequests = new FriendRequestData[0];

    public FriendRequestData[] FriendRequests
    {
      get
      {
        if(friendRequests == null)
        {
          friendRequests = new FriendRequestData[0];
        }

        return friendRequests;
      }
      set
      {
        // Assigning null stores an empty array and still sets the flag, so clearing the list
        // counts as an update.
        friendRequests = (value != null) ? value : new FriendRequestData[0];
        valuesUpdated = true;
      }
    }
  }
}
