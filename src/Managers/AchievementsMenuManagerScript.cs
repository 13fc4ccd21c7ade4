using System;
using System.Collections.Generic;
using UnityEngine;

using CubedSnake.Controllers;
using CubedSnake.Objects;

namespace CubedSnake.Managers
{
    /// <summary>
    /// Lists every achievement with its progress.
    /// </summary>
    public class AchievementsMenuManagerScript : ScrollViewContentManagerScript
    {
        [SerializeField]
        private GameObject achievementPanelAsset;
        [SerializeField]
        private bool hideNonAchieved = true;

        public static AchievementsMenuManagerScript Instance { get; private set; }

        private void OnEnable()
        {
            if (Instance == null)
            {
                Instance = this;
            }
        }

        private void OnDisable()
        {
            if (Instance == this)
            {
                Instance = null;
            }
        }

        private void Start()
        {
            AchievementObjectScript[] achievements = Resources.LoadAll<AchievementObjectScript>("Achievements");

            if (achievements != null && achievementPanelAsset != null)
            {
                Array.Sort(achievements);

                IDictionary<AchievementObjectScript, KeyValuePair<uint, float>> achieved = AchievementsManager.Achieved;

                foreach (AchievementObjectScript achievement in achievements)
                {
                    GameObject panel = Instantiate(achievementPanelAsset);

                    if (Add(panel, out AchievementPanelControllerScript panelController))
                    {
                        KeyValuePair<uint, float> progress;

                        achieved.TryGetValue(achievement, out progress);

                        panelController.Fill(achievement, progress.Key, progress.Value, hideNonAchieved);
                    }
                }

                Resize();
            }
        }
    }
}
