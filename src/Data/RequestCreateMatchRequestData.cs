/*
 * Request body asking to create a match request for the user with the given global UUID at the
 * given difficulty, next to the base's user and session UUIDs.
 */
using System;
using UnityEngine;

namespace CubedSnake.Data
{
  [Serializable]
  public class RequestCreateMatchRequestData : RequestWithSessionData
  {
    [SerializeField] string globalUUID;
    [SerializeField] EDifficulty difficulty;

    public RequestCreateMatchRequestData(string userUUID, string sessionUUID, string globalUUID, EDifficulty difficulty)
      : base(userUUID, sessionUUID)
    {
      this.globalUUID = globalUUID;
      this.difficulty = difficulty;
    }
  }
}
