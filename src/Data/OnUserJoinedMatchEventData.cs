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
    [SerializeField] string name;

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
