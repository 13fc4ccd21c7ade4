using System;

namespace CubedSnake.Data
{
  /// <summary>
  /// The arguments of a request that has none: "{}".
  /// </summary>
  [Serializable]
  public class EmptyData
  {
  }
}
