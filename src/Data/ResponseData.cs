using System;
using UnityEngine;

namespace CubedSnake.Data
{
  /// <summary>
  /// The master server's answer: a success flag and the JSON of its content.
  /// </summary>
  [Serializable]
  public class ResponseData
  {
    [SerializeField] bool success;
    [SerializeField] string content;

    public bool IsSuccess
    {
      get
      {
        return success;
      }
    }

    /// <summary>
    /// Null when the request failed or came back without content.
    /// </summary>
    public T GetContent<T>() where T : class
    {
      return (success && !string.IsNullOrEmpty(content)) ? JsonUtility.FromJson<T>(content) : null;
    }
  }
}
