using System;
using UnityEngine;

namespace CubedSnake.Data
{
  /// <summary>
  /// The gamemode and difficulty of the match a dedicated server is to run.
  /// </summary>
  [Serializable]
  public class OnServerClientInitEventData
  {
    [SerializeField] EGamemode gamemode;
    [SerializeField] EDifficulty difficulty;

    public EGamemode Gamemode
    {
      get
      {
        return gamemode;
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
