using System;
using UnityEngine;

namespace CubedSnake.Data
{
  /// <summary>
  /// One player's result in a match: the user's global UUID, the snake's size, the score and
  /// whether the player won.
  /// </summary>
  [Serializable]
  public class UserHighscoreData
  {
    [SerializeField] string globalUUID;
    [SerializeField] uint size;
    [SerializeField] long score;
    [SerializeField] bool win;

    public UserHighscoreData(string globalUUID, uint size, long score, bool win)
    {
      this.globalUUID = globalUUID;
      this.size = size;
      this.score = score;
      this.win = win;
    }
  }
}
