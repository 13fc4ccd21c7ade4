/*
 * Event body for a finished match: its UUID and one UserHighscoreData entry for each of the two
 * users, stored as given.
 */
using System;
using UnityEngine;

namespace CubedSnake.Data
{
  [Serializable]
  public class RequestOnFinishedMatchEventData
  {
    [SerializeField] string matchUUID;
    [SerializeField] UserHighscoreData firstUserHighscoreEntry;
    [SerializeField] UserHighscoreData secondUserHighscoreEntry;

    public RequestOnFinishedMatchEventData(string matchUUID, UserHighscoreData firstUserHighscoreEntry, UserHighscoreData secondUserHighscoreEntry)
    {
      this.matchUUID = matchUUID;
      this.firstUserHighscoreEntry = firstUserHighscoreEntry;
      this.secondUserHighscoreEntry = secondUserHighscoreEntry;
    }
  }
}
