using System;
using UnityEngine;

namespace CubedSnake.Data
{
  /// <summary>
  /// A text with its translations; ToString gives the one for the system language, else the
  /// default text.
  /// </summary>
  [Serializable]
  public class TranslationData : IComparable<TranslationData>
  {
    [SerializeField] string defaultText;
    [SerializeField] LanguageTextData[] texts;

    /// <summary>
    /// Orders by the shown text; a null other sorts first.
    /// </summary>
    public int CompareTo(TranslationData other)
    {
      return (other != null) ? ToString().CompareTo(other.ToString()) : 1;
    }

    public override string ToString()
    {
      if(texts != null)
      {
        foreach(LanguageTextData text in texts)
        {
          if(text.language == Application.systemLanguage)
          {
            return text.text;
          }
        }
      }

      return (defaultText != null) ? defaultText : string.Empty;
    }
  }
}
