using System;
using UnityEngine;

namespace CubedSnake.Data
{
  /// <summary>
  /// The global highscore of a gamemode, or with showFriends the user's and the friends' entries.
  /// </summary>
  [Serializable]
  public class RequestGetOnlineHighscoreData : RequestWithSessionData
  {
    [SerializeField] EGamemode gamemode;
    [SerializeField] bool showFriends;

    public RequestGetOnlineHighscoreData(EGamemode gamemode, bool showFriends, string userUUID, string sessionUUID)
      : base(userUUID, sessionUUID)
    {
      this.gamemode = gamemode;
      this.showFriends = showFriends;
    }
  }
}
