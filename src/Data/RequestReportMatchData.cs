/*
 * Request body that reports a match by its global UUID with a reason string, plus the base's user
 * and session UUIDs.
 */
using System;
using UnityEngine;

namespace CubedSnake.Data
{
  [Serializable]
  public class RequestReportMatchData : RequestWithSessionData
  {
    [SerializeField] string matchGlobalUUID;
    [SerializeField] string reason;

    public RequestReportMatchData(string userUUID, string sessionUUID, string matchGlobalUUID, string reason)
      : base(userUUID, sessionUUID)
    {
      this.matchGlobalUUID = matchGlobalUUID;
      this.reason = reason;
    }
  }
}
