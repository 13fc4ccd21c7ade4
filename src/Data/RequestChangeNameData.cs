/*
 * Request body that adds the new name to the user and session UUIDs held by its base.
 */
using System;
using UnityEngine;

namespace CubedSnake.Data
{
  [Serializable]
  public class RequestChangeNameData : RequestWithSessionData
  {
    [SerializeField] string name;

    public RequestChangeNameData(string userUUID, string sessionUUID, string name)
      : base(userUUID, sessionUUID)
    {
      this.name = name;
    }
  }
}
