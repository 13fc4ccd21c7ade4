/*
 * Event body that identifies the match only by its UUID and carries no session data.
 */
using System;
using UnityEngine;

namespace CubedSnake.Data
{
  [Serializable]
  public class RequestOnCanceledMatchEventData
  {
    [SerializeField] string matchUUID;

    public RequestOnCanceledMatchEventData(string matchUUID)
    {
      this.matchUUID = matchUUID;
    }
  }
}
