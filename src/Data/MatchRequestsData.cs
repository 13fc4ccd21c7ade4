/*
 * Keeps one match-request list behind a single backing field, so the getter's repair of a null
 * array and the setter's change flag both work on the same data.
 */
using System;
using UnityEngine;

namespace CubedSnake.Data
{
  /// <summary>
  /// Setting the list raises ValuesUpdated; the list is never null.
  /// </summary>
  [Serializable]
  public class MatchRequestsData : ANotificationsData
  {
    [SerializeField] MatchRequestData[] matchRequests = new MatchRequestData[0];

    public MatchRequestData[] MatchRequests
    {
      get
      {
        // Swaps a null array for an empty one, so callers can loop without a null check.
        if(matchRequests == null)
        {
          matchRequests = new MatchRequestData[0];
        }

        return matchRequests;
      }
      set
      {
        matchRequests = (value != null) ? value : new MatchRequestData[0];
        valuesUpdated = true;
      }
    }
  }
}
