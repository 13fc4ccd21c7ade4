using System;
using UnityEngine;

namespace CubedSnake.Data
{
  /// <summary>
  /// A friend request: its own UUID, and the global UUID and name of the user who sent it.
  /// </summary>
  [Serializable]
  public class FriendRequestData
  {
    [SerializeField] string uuid;
    [SerializeField] string globalUUID;
    [SerializeField] string name;

    public string UUID
    {
      get
      {
        return uuid;
      }
    }

    public string GlobalUUID
    {
      get
      {
        return globalUUID;
      }
    }

    public string Name
    {
      get
      {
        return name;
      }
    }
  }
}
