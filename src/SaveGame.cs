/*
 * Holds the player's persistent state — achievement progress, highscores, inventory, money,
 * options, data-collection flags, tutorial flags and a user id — and reads and writes it as JSON
 * with JsonUtility. Instance loads the file from the persistent data path on first access and
 * keeps one shared object. Later changes stay in memory until Save writes the whole object back.
 * Getters swap null fields for empty values, and the tutorial setters keep "completed" implying
 * "seen".
 */
using System;
using System.IO;
using CubedSnake.Data;
using UnityEngine;

namespace CubedSnake
{
  [Serializable]
  public class SaveGame
  {
    /// <summary>
    /// Field names are the JSON keys. Renaming one makes older files load with that value at its
    /// default.
    /// </summary>
    [SerializeField] AchievementProgressData[] achievements;
    [SerializeField] HighscoreListData highscore                    = new HighscoreListData();
    [SerializeField] InventoryItemData[] inventory;
    [SerializeField] long money;
    [SerializeField] OptionsData options                            = new OptionsData();
    [SerializeField] bool disableCollectingAnonymousData;
    [SerializeField] bool collectAnonymousDataDialogSeen;
    [SerializeField] bool tutorialCompleted;
    [SerializeField] bool tutorialSeen;
    [SerializeField] string userUUID;

    static SaveGame instance;

    /// <summary>
    /// Private, so instances come only from LoadFromFile, either as defaults or parsed from JSON.
    /// </summary>
    SaveGame()
    {
    }

    public AchievementProgressData[] Achievements
    {
      get
      {
        if(achievements == null)
        {
          achievements = new AchievementProgressData[0];
        }

        return achievements;
      }
      set
      {
        if(value == null)
        {
          achievements = new AchievementProgressData[0];
        }
        else
        {
          // Clone copies the array itself, so later changes to the caller's array do not alter the
          // stored list.
          achievements = (AchievementProgressData[])value.Clone();
        }
      }
    }

    public HighscoreListData Highscore
    {
      get
      {
        if(highscore == null)
        {
          highscore = new HighscoreListData();
        }

        return highscore;
      }
      set
      {
        // Unlike the arrays, the highscore object is stored as given, not copied.
        highscore = (value != null) ? value : new HighscoreListData();
      }
    }

    public InventoryItemData[] Inventory
    {
      get
      {
        if(inventory == null)
        {
          inventory = new InventoryItemData[0];
        }

        return inventory;
      }
      set
      {
        inventory = (value != null) ? (InventoryItemData[])value.Clone() : new InventoryItemData[0];
      }
    }

    public long Money
    {
      get
      {
        return money;
      }
      set
      {
        money = value;
      }
    }

    public OptionsData Options
    {
      get
      {
        if(options == null)
        {
          options = new OptionsData();
        }

        return options;
      }
      set
      {
        // A null value is ignored and the current options are kept.
        if(value != null)
        {
          options = value;
        }
      }
    }

    public bool DisableCollectingAnonymousData
    {
      get
      {
        return disableCollectingAnonymousData;
      }
      set
      {
        disableCollectingAnonymousData = value;
      }
    }

    public bool CollectAnonymousDataDialogSeen
    {
      get
      {
        return collectAnonymousDataDialogSeen;
      }
      set
      {
        collectAnonymousDataDialogSeen = value;
      }
    }

    public bool TutorialCompleted
    {
      get
      {
        return tutorialCompleted;
      }
      set
      {
        tutorialCompleted = value;

        // Setting true also marks the tutorial seen. Setting false leaves TutorialSeen unchanged.
        if(tutorialCompleted)
        {
          tutorialSeen = true;
        }
      }
    }

    public bool TutorialSeen
    {
      get
      {
        return tutorialSeen;
      }
      set
      {
        tutorialSeen = value;

        // Setting false also clears TutorialCompleted, so "completed" never stands without "seen".
        if(!tutorialSeen)
        {
          tutorialCompleted = false;
        }
      }
    }

    public string UserUUID
    {
      get
      {
        if(userUUID == null)
        {
          userUUID = string.Empty;
        }

        return userUUID;
      }
      set
      {
        if(value != null)
        {
          userUUID = value;
        }
      }
    }

    public static SaveGame Instance
    {
      get
      {
        // Loaded once and then cached. LoadFromFile always returns an object, so this property
        // does not return null.
        if(instance == null)
        {
          instance = LoadFromFile(RecommendedFileName);
        }

        return instance;
      }
    }

    public static string RecommendedFileName
    {
      get
      {
        return Application.persistentDataPath + "/save-game.json";
      }
    }

    /// <summary>
    /// A missing file, a read error, or JSON that fails to parse all leave the fresh default
    /// object. The exception is logged, not thrown.
    /// </summary>
    static SaveGame LoadFromFile(string fileName)
    {
      SaveGame saveGame = new SaveGame();

      SaveGame loadedSaveGame = null;

      if(File.Exists(fileName))
      {
        try
        {
          using(StreamReader streamReader = new StreamReader(fileName))
          {
            loadedSaveGame = JsonUtility.FromJson<SaveGame>(streamReader.ReadToEnd());

            if(loadedSaveGame != null)
            {
              saveGame = loadedSaveGame;
            }
          }
        }
        catch(Exception e)
        {
          Debug.LogError(e);
        }
      }

      return saveGame;
    }

    /// <summary>
    /// Overwrites the whole file with the current state. Write errors are only logged, so callers
    /// get no signal of failure.
    /// </summary>
    public void Save(string fileName)
    {
      try
      {
        using(StreamWriter streamWriter = new StreamWriter(fileName))
        {
          streamWriter.Write(JsonUtility.ToJson(this));
        }
      }
      catch(Exception e)
      {
        Debug.LogError(e);
      }
    }

    public static void Save()
    {
      // Reading Instance loads the file first if it was never read, so this writes either the
      // loaded state or the defaults.
      if(Instance != null)
      {
        Instance.Save(RecommendedFileName);
      }
    }
  }
}
