/*
 * Holds one user search result, a name and a global UUID, as read-only properties; only
 * serialization fills the fields.
 */
using System;
using UnityEngine;

namespace CubedSnake.Data
{
  [Serializable]
  public class FoundUserData
  {
    [SerializeField] string name;
    [SerializeField] string globalUUID;

    public string Name
    {
      get
      {
        return name;
      }
    }

    public string GlobalUUID
    {
      get
      {
        return globalUUID;
      }
    }
  }
}
