/*
 * Echoes the match's global UUID with the server IP, port and secret the client tried, plus the
 * error text, so the receiver can tell which connection failed; the user and session UUIDs come
 * from the base.
 */
using System;
using UnityEngine;

namespace CubedSnake.Data
{
  /// <summary>
  /// A client could not connect to the game server that its startMatch named.
  /// </summary>
  [Serializable]
  public class RequestOnConnectionErrorEventData : RequestWithSessionData
  {
    [SerializeField] string globalUUID;
    [SerializeField] string serverIP;
    [SerializeField] ushort serverPort;
    [SerializeField] string serverSecret;
    [SerializeField] string error;

    public RequestOnConnectionErrorEventData(string userUUID, string sessionUUID, string globalUUID, string serverIP, ushort serverPort, string serverSecret, string error)
      : base(userUUID, sessionUUID)
    {
      this.globalUUID = globalUUID;
      this.serverIP = serverIP;
      this.serverPort = serverPort;
      this.serverSecret = serverSecret;
      this.error = error;
    }
  }
}
