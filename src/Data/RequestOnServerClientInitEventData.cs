/*
 * Carries the match UUID with the server's port and secret. Unlike StartMatchActionData it sends
 * no IP, and it has no session data because it does not derive from RequestWithSessionData.
 */
using System;
using UnityEngine;

namespace CubedSnake.Data
{
  /// <summary>
  /// A dedicated game server started serving its match.
  /// </summary>
  [Serializable]
  public class RequestOnServerClientInitEventData
  {
    [SerializeField] string matchUUID;
    [SerializeField] ushort serverPort;
    [SerializeField] string serverSecret;

    public RequestOnServerClientInitEventData(string matchUUID, ushort serverPort, string serverSecret)
    {
      this.matchUUID = matchUUID;
      this.serverPort = serverPort;
      this.serverSecret = serverSecret;
    }
  }
}
