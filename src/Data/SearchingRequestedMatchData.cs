using System;
using UnityEngine;

namespace CubedSnake.Data
{
  /// <summary>
  /// The difficulty of the match the user searches or requested.
  /// </summary>
  [Serializable]
  public class SearchingRequestedMatchData
  {
    [SerializeField] EDifficulty difficulty;

    public EDifficulty Difficulty
    {
      get
      {
        return difficulty;
      }
    }
  }
}
