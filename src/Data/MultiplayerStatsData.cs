using System;
using UnityEngine;

namespace CubedSnake.Data
{
  /// <summary>
  /// The user's finished matches and how many of them were won.
  /// </summary>
  [Serializable]
  public class MultiplayerStatsData
  {
    [SerializeField] uint matches;
    [SerializeField] uint wins;

    public uint Matches
    {
      get
      {
        return matches;
      }
    }

    public uint Wins
    {
      get
      {
        return wins;
      }
    }
  }
}
