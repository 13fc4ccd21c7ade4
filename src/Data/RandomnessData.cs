using System;
using UnityEngine;

namespace CubedSnake.Data
{
  /// <summary>
  /// A pellet prefab and its weight among a gamemode's pellets.
  /// </summary>
  [Serializable]
  public class RandomnessData
  {
    [SerializeField] GameObject pellet;
    [SerializeField] float weight = 1f;

    public GameObject Pellet
    {
      get
      {
        return pellet;
      }
    }

    public float Weight
    {
      get
      {
        return weight;
      }
    }
  }
}
