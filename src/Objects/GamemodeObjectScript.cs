/*
 * Asset describing a game mode for menus and setup: translated name and description, icon, online
 * flag, randomness settings, a quantity, and prefab lists for AIs and extras. The array getters
 * replace a null serialized array with an empty one and keep it, so callers can loop without null
 * checks. LoadHighscoreScene hands the mode to Highscore.Show.
 */
using CubedSnake.Data;
using UnityEngine;

namespace CubedSnake.Objects
{
  [CreateAssetMenu(fileName = "Gamemode", menuName = "CubedSnake/Gamemode")]
  public class GamemodeObjectScript : ScriptableObject
  {
    [SerializeField] TranslationObjectScript gamemodeName;
    [SerializeField] EGamemode gamemode;
    [SerializeField] bool isOnline;
    [SerializeField] TranslationObjectScript description;
    [SerializeField] Sprite icon;
    /// <summary>
    /// Starts empty so a freshly created asset already has a usable array.
    /// </summary>
    [SerializeField] RandomnessData[] randomness = new RandomnessData[0];
    [SerializeField] uint quantity;
    [SerializeField] GameObject[] ais;
    [SerializeField] GameObject[] extra;

    public string GamemodeName
    {
      get
      {
        return (gamemodeName != null) ? gamemodeName.ToString() : string.Empty;
      }
    }

    public EGamemode Gamemode
    {
      get
      {
        return gamemode;
      }
    }

    public bool IsOnline
    {
      get
      {
        return isOnline;
      }
    }

    public string Description
    {
      get
      {
        return (description != null) ? description.ToString() : string.Empty;
      }
    }

    public Sprite Icon
    {
      get
      {
        return icon;
      }
    }

    public RandomnessData[] Randomness
    {
      get
      {
        if(randomness == null)
        {
          randomness = new RandomnessData[0];
        }

        return randomness;
      }
    }

    public uint Quantity
    {
      get
      {
        return quantity;
      }
    }

    public GameObject[] AIs
    {
      get
      {
        if(ais == null)
        {
          ais = new GameObject[0];
        }

        return ais;
      }
    }

    public GameObject[] Extra
    {
      get
      {
        if(extra == null)
        {
          extra = new GameObject[0];
        }

        return extra;
      }
    }

    public void LoadHighscoreScene(bool online)
    {
      // Passes the online argument, not the isOnline field, so the caller picks which highscores
      // to show.
      Highscore.Show(gamemode, online);
    }
  }
}
