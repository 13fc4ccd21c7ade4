using System;
using CubedSnake.Objects;
using UnityEngine;

namespace CubedSnake.Data
{
  /// <summary>
  /// Saved progress of one achievement. The achievement is stored by its asset name and loaded
  /// from Resources "Achievements" again, since an asset can't be saved by reference.
  /// </summary>
  [Serializable]
  public class AchievementProgressData
  {
    [SerializeField] string achievement;
    public uint progress;
    public float time;

    public AchievementProgressData(AchievementObjectScript achievement, uint progress, float time)
    {
      this.achievement = achievement.name;
      this.progress = progress;
      this.time = time;
    }

    public AchievementObjectScript Achievement
    {
      get
      {
        return Resources.Load<AchievementObjectScript>("Achievements/" + achievement);
      }
    }
  }
}
