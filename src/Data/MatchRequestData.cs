using System;
using UnityEngine;

namespace CubedSnake.Data
{
  /// <summary>
  /// A match request: its own UUID, the global UUID and name of the user who sent it, and its difficulty.
  /// </summary>
  [Serializable]
  public class MatchRequestData
  {
    [SerializeField] string uuid;
    [SerializeField] string globalUUID;
    [SerializeField] string name;
    [SerializeField] EDifficulty difficulty;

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

    public EDifficulty Difficulty
    {
      get
      {
        return difficulty;
      }
    }
  }
}
