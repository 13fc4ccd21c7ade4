/*
 * Request body that names one match request by UUID, sent with the user and session UUIDs of its
 * base.
 */
using System;
using UnityEngine;

namespace CubedSnake.Data
{
  [Serializable]
  public class RequestDeclineAcceptMatchRequestData : RequestWithSessionData
  {
    [SerializeField] string matchRequestUUID;

    public RequestDeclineAcceptMatchRequestData(string userUUID, string sessionUUID, string matchRequestUUID)
      : base(userUUID, sessionUUID)
    {
      this.matchRequestUUID = matchRequestUUID;
    }
  }
}
