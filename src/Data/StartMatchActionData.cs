/*
 * Read-only view of a start-match action. Its IP, port and secret are what a client echoes back in
 * RequestOnConnectionErrorEventData when the connection fails. Only serialization fills the
 * fields.
 */
using System;
using UnityEngine;

namespace CubedSnake.Data
{
  /// <summary>
  /// The match's global UUID and the game server to connect to.
  /// </summary>
  [Serializable]
  public class StartMatchActionData
  {
    [SerializeField] string globalUUID;
    [SerializeField] string serverIP;
    [SerializeField] ushort serverPort;
    [SerializeField] string serverSecret;

    public string GlobalUUID
    {
      get
      {
        return globalUUID;
      }
    }

    public string ServerIP
    {
      get
      {
        return serverIP;
      }
    }

    public ushort ServerPort
    {
      get
      {
        return serverPort;
      }
    }

    public string ServerSecret
    {
      get
      {
        return serverSecret;
      }
    }
  }
}
