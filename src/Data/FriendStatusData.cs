using System;
using UnityEngine;

namespace CubedSnake.Data
{
  /// <summary>
  /// A friend and the time the friend was last seen, in Unix seconds.
  /// </summary>
  [Serializable]
  public class FriendStatusData
  {
    [SerializeField] string globalUUID;
    [SerializeField] string name;
    [SerializeField] ulong timestamp;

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

    public ulong Timestamp
    {
      get
      {
        return timestamp;
      }
    }
  }
}
