using System;
using UnityEngine;

namespace CubedSnake.Data
{
  /// <summary>
  /// The text of a TranslationData in one language.
  /// </summary>
  [Serializable]
  public class LanguageTextData
  {
    public SystemLanguage language;
    public string text;
  }
}
