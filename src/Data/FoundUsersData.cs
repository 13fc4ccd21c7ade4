/*
 * Wraps the users a search returned; the getter swaps a null array for an empty one, so callers
 * can loop without a null check.
 */
using System;
using UnityEngine;

namespace CubedSnake.Data
{
  [Serializable]
  public class FoundUsersData
  {
    [SerializeField] FoundUserData[] foundUsers = new FoundUserData[0];

    public FoundUserData[] FoundUsers
    {
      get
      {
        if(foundUsers == null)
        {
          foundUsers = new FoundUserData[0];
        }

        return foundUsers;
      }
    }
  }
}
