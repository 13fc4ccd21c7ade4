/*
 * Asset holding one music track's audio clip with its title, description and author for display.
 * Each string getter turns a null field into an empty string and stores it, so callers never
 * receive null text.
 */
using UnityEngine;

namespace CubedSnake.Objects
{
  [CreateAssetMenu(fileName = "MusicTitle", menuName = "CubedSnake/MusicTitle")]
  public class MusicTitleObjectScript : ScriptableObject
  {
    [SerializeField] AudioClip audioClip;
    [SerializeField] string title;
    [SerializeField] [TextArea] string description;
    [SerializeField] string author;

    public AudioClip AudioClip
    {
      get
      {
        return audioClip;
      }
    }

    public string Title
    {
      get
      {
        if(title == null)
        {
          title = string.Empty;
        }

        return title;
      }
    }

    public string Description
    {
      get
      {
        if(description == null)
        {
          description = string.Empty;
        }

        return description;
      }
    }

    public string Author
    {
      get
      {
        if(author == null)
        {
          author = string.Empty;
        }

        return author;
      }
    }
  }
}
