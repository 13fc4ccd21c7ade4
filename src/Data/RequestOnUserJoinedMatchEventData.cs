/*
 * Event body tying a session UUID to a match UUID, without any user UUID.
 */
using System;
using UnityEngine;

namespace CubedSnake.Data
{
  [Serializable]
  public class RequestOnUserJoinedMatchEventData
  {
    [SerializeField] string sessionUUID;
    [SerializeField] string matchUUID;

    public RequestOnUserJoinedMatchEventData(string sessionUUID, string matchUUID)
    {
      this.sessionUUID = sessionUUID;
      this.matchUUID = matchUUID;
    }
  }
}
