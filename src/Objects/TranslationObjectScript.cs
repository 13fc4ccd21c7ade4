/*
 * Asset wrapping one TranslationData plus an editor comment. The getters create missing values on
 * first use. ToString and CompareTo defer to the TranslationData, which is how other assets turn
 * their title and description references into display text.
 */
using System;
using CubedSnake.Data;
using UnityEngine;

namespace CubedSnake.Objects
{
  [CreateAssetMenu(fileName = "Translation", menuName = "CubedSnake/Translation")]
  public class TranslationObjectScript : ScriptableObject, IComparable<TranslationObjectScript>
  {
    [SerializeField] TranslationData translation;
    [SerializeField] [TextArea] string comment;

    public TranslationData Translation
    {
      get
      {
        // Created lazily and kept, so later reads return the same object.
        if(translation == null)
        {
          translation = new TranslationData();
        }

        return translation;
      }
    }

    public string Comment
    {
      get
      {
        if(comment == null)
        {
          comment = string.Empty;
        }

        return comment;
      }
    }

    public int CompareTo(TranslationObjectScript other)
    {
      // A null other keeps 1, placing this one after it.
      int comparison = 1;

      if(other != null)
      {
        comparison = Translation.CompareTo(other.Translation);
      }

      return comparison;
    }

    public override string ToString()
    {
      return Translation.ToString();
    }
  }
}
