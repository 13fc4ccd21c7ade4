/*
 * Exposes a user UUID and a session UUID as read-only properties; with no constructor or setter,
 * only serialization fills them.
 */
using System;
using UnityEngine;

namespace CubedSnake.Data
{
  [Serializable]
  public class SessionData
  {
    [SerializeField] string userUUID;
    [SerializeField] string sessionUUID;

    public string UserUUID
    {
      get
      {
        return userUUID;
      }
    }

    public string SessionUUID
    {
      get
      {
        return sessionUUID;
      }
    }
  }
}
