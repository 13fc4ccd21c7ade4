/*
 * Asset describing one achievement: translated title and description, points, required progress
 * and time, and an icon. Whether it is achieved is asked of AchievementsManager. CompareTo sorts
 * by points from high to low, then by title text.
 */
using System;
using UnityEngine;

namespace CubedSnake.Objects
{
  [CreateAssetMenu(fileName = "Achievement", menuName = "CubedSnake/Achievement")]
  public class AchievementObjectScript : ScriptableObject, IComparable<AchievementObjectScript>
  {
    [SerializeField] TranslationObjectScript title;
    [SerializeField] TranslationObjectScript description;
    [SerializeField] uint points;
    /// <summary>
    /// Defaults to 1, so a plain achievement needs one unit of progress.
    /// </summary>
    [SerializeField] uint requiredProgress = 1;
    [Range(0f, 10000000f)]
    [SerializeField] float requiredTime;
    [SerializeField] Sprite icon;

    public string Title
    {
      get
      {
        return (title != null) ? title.ToString() : string.Empty;
      }
    }

    public string Description
    {
      get
      {
        return (description != null) ? description.ToString() : string.Empty;
      }
    }

    public uint Points
    {
      get
      {
        return points;
      }
    }

    public uint RequiredProgress
    {
      get
      {
        return requiredProgress;
      }
    }

    public float RequiredTime
    {
      get
      {
        return requiredTime;
      }
    }

    public Sprite Icon
    {
      get
      {
        return icon;
      }
    }

    public bool IsTimed
    {
      get
      {
        return requiredTime > 0f;
      }
    }

    public bool IsAchieved
    {
      get
      {
        return AchievementsManager.IsAchieved(this);
      }
    }

    public int CompareTo(AchievementObjectScript other)
    {
      // A null other keeps 1, placing this achievement after it.
      int comparison = 1;

      if(other != null)
      {
        if(points == other.points)
        {
          // By the shown title text, which is empty without a title asset.
          comparison = Title.CompareTo(other.Title);
        }
        else
        {
          // Arguments are swapped to sort high to low. For 50 points against 10, 10.CompareTo(50)
          // gives -1, so the 50-point achievement comes first.
          comparison = other.points.CompareTo(points);
        }
      }

      return comparison;
    }

    public override string ToString()
    {
      return Title + ": "
           + Description + " -> "
           + points + "P"
           + ((IsTimed) ? (" ( " + requiredTime + " seconds )") : string.Empty);
    }
  }
}
