/*
 * Wraps an array of notification actions kept under the field name result; the getter swaps null
 * for an empty array, so callers can iterate freely.
 */
using System;
using UnityEngine;

namespace CubedSnake.Data
{
  [Serializable]
  public class NotificationsActionsData
  {
    [SerializeField] NotificationActionData[] result = new NotificationActionData[0];

    public NotificationActionData[] Result
    {
      get
      {
        if(result == null)
        {
          result = new NotificationActionData[0];
        }

        return result;
      }
    }
  }
}
