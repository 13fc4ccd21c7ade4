using System;
using UnityEngine;

namespace CubedSnake.Data
{
  /// <summary>
  /// An AI snake's target pellet at x, y cells from its head on the current face; sorting puts
  /// the nearest first.
  /// </summary>
  [Serializable]
  public class NavigationData : IComparable<NavigationData>
  {
    public int x;
    public int y;
    public GameObject pellet;

    public NavigationData(int x, int y, GameObject pellet)
    {
      this.x = x;
      this.y = y;
      this.pellet = pellet;
    }

    public int CompareTo(NavigationData other)
    {
      return (Mathf.Abs(x) + Mathf.Abs(y)).CompareTo(Mathf.Abs(other.x) + Mathf.Abs(other.y));
    }
  }
}
