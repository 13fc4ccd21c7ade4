using System;
using UnityEngine;

namespace CubedSnake.Data
{
  /// <summary>
  /// The user's local highscore entries and the list's ID.
  /// </summary>
  [Serializable]
  public class RequestSyncOnlineHighscoreData : RequestWithSessionData
  {
    [SerializeField] HighscoreData[] highscore;
    [SerializeField] string id;

    public RequestSyncOnlineHighscoreData(string userUUID, string sessionUUID, HighscoreData[] highscore, string id)
      : base(userUUID, sessionUUID)
    {
      this.highscore = highscore;
      this.id = id;
    }
  }
}
