using System;
using UnityEngine;

namespace CubedSnake.Data
{
  /// <summary>
  /// The arguments of a request made by a logged-in user; the other requests of a user extend it.
  /// </summary>
  [Serializable]
  public class RequestWithSessionData
  {
    [SerializeField] string userUUID;
    [SerializeField] string sessionUUID;

    public RequestWithSessionData(string userUUID, string sessionUUID)
    {
      this.userUUID = userUUID;
      this.sessionUUID = sessionUUID;
    }
  }
}
