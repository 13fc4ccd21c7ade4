/*
 * Holds the player's options: default player name, difficulty and whether the virtual D-pad is on.
 */
using System;
using UnityEngine;

namespace CubedSnake.Data
{
  [Serializable]
  public class OptionsData
  {
    [SerializeField] string defaultPlayerName;
    /// <summary>
    /// Medium is used until a serialized or assigned value replaces it.
    /// </summary>
    [SerializeField] EDifficulty difficulty = EDifficulty.Medium;
    [SerializeField] bool virtualDPadEnabled;

    public string DefaultPlayerName
    {
      get
      {
        // A null name becomes an empty string that is kept, so the getter never returns null,
        // though the setter still accepts null.
        if(defaultPlayerName == null)
        {
          defaultPlayerName = string.Empty;
        }

        return defaultPlayerName;
      }
      set
      {
        defaultPlayerName = value;
      }
    }

    public EDifficulty Difficulty
    {
      get
      {
        return difficulty;
      }
      set
      {
        difficulty = value;
      }
    }

    public bool VirtualDPadEnabled
    {
      get
      {
        return virtualDPadEnabled;
      }
      set
      {
        virtualDPadEnabled = value;
      }
    }
  }
}
