/*
 * Request body carrying the name filter for a user search, plus the user and session UUIDs of its
 * base.
 */
using System;
using UnityEngine;

namespace CubedSnake.Data
{
  [Serializable]
  public class RequestFindUserData : RequestWithSessionData
  {
    [SerializeField] string nameFilter;

    public RequestFindUserData(string userUUID, string sessionUUID, string nameFilter)
      : base(userUUID, sessionUUID)
    {
      this.nameFilter = nameFilter;
    }
  }
}
