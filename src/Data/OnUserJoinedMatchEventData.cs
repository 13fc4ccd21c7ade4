using System;
using UnityEngine;

namespace CubedSnake.Data
{
  /// <summary>
  /// The user of the session that joined the match.
  /// </summary>
  [Serializable]
  public class OnUserJoinedMatchEventData
  {
    [SerializeField] string globalUUID;

    public string GlobalUUID
    {
      get
      {
        return globalUUID;
      }
    }
  }
}
