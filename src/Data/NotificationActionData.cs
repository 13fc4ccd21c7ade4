using System;
using UnityEngine;

namespace CubedSnake.Data
{
  /// <summary>
  /// One notification: its type (startMatch, friendRequests, friendsStatus, searchingMatch,
  /// requestedMatch, matchRequests) and the JSON of its content.
  /// </summary>
  [Serializable]
  public class NotificationActionData
  {
    [SerializeField] string type;
    [SerializeField] string content;

    public string Type
    {
      get
      {
        return type;
      }
    }

    /// <summary>
    /// Null when there is no content.
    /// </summary>
    public T GetContent<T>() where T : class
    {
      return !string.IsNullOrEmpty(content) ? JsonUtility.FromJson<T>(content) : null;
    }
  }
}
