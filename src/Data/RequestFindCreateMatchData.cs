/*
 * Request body with only the wanted difficulty beside the base's user and session UUIDs.
 */
using System;
using UnityEngine;

namespace CubedSnake.Data
{
  [Serializable]
  public class RequestFindCreateMatchData : RequestWithSessionData
  {
    [SerializeField] EDifficulty difficulty;

    public RequestFindCreateMatchData(string userUUID, string sessionUUID, EDifficulty difficulty)
      : base(userUUID, sessionUUID)
    {
      this.difficulty = difficulty;
    }
  }
}
