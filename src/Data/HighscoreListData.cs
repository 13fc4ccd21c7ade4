using System;
using System.Collections.Generic;
using System.Security.Cryptography;
using System.Text;
using UnityEngine;

namespace CubedSnake.Data
{
  /// <summary>
  /// Highscore entries with a hash over the entries and a secret, so an edited list can be told
  /// apart from one the game wrote.
  /// </summary>
  [Serializable]
  public class HighscoreListData
  {
    [SerializeField] HighscoreData[] highscore = new HighscoreData[0];
    [SerializeField] string hash = string.Empty;

    public HighscoreListData()
    {
    }

    public HighscoreListData(HighscoreData[] highscore, string secret)
    {
      this.highscore = highscore;

      RecalculateHash(secret);
    }

    public HighscoreData[] Highscore
    {
      get
      {
        if(highscore == null)
        {
          highscore = new HighscoreData[0];
        }

        return highscore;
      }
    }

    /// <summary>
    /// The hash names this state of the list.
    /// </summary>
    public string ID
    {
      get
      {
        return hash;
      }
    }

    public bool IsCorrect(string secret)
    {
      return hash == CalculateHash(secret);
    }

    public void Clear()
    {
      highscore = new HighscoreData[0];
    }

    public void RecalculateHash(string secret)
    {
      hash = CalculateHash(secret);
    }

    /// <summary>
    /// The entries of one gamemode, best score first. The new list is not hashed.
    /// </summary>
    public HighscoreListData Filter(EGamemode gamemode)
    {
      HighscoreListData result = new HighscoreListData();

      List<HighscoreData> entries = new List<HighscoreData>();

      foreach(HighscoreData entry in Highscore)
      {
        if(entry.gamemode == gamemode)
        {
          // After every entry with the same or a better score, so that equal scores keep their
          // order.
          int index = 0;

          while(index < entries.Count && entries[index].score >= entry.score)
          {
            index++;
          }

          entries.Insert(index, entry);
        }
      }

      result.highscore = entries.ToArray();

      return result;
    }

    string CalculateHash(string secret)
    {
      StringBuilder text = new StringBuilder();

      foreach(HighscoreData entry in Highscore)
      {
        text.Append(JsonUtility.ToJson(entry));
      }

      text.Append(secret);

      using(SHA256 sha256 = SHA256.Create())
      {
        return BitConverter.ToString(sha256.ComputeHash(Encoding.UTF8.GetBytes(text.ToString()))).Replace("-", string.Empty);
      }
    }
  }
}
