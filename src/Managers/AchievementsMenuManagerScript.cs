/*
 * Builds the achievements list once, at Start. It loads every achievement asset under the
 * Achievements resources folder and sorts them. It then adds one panel per achievement to the
 * scroll view and fills each with the player's progress from AchievementsManager.Achieved. Finally
 * it resizes the content to fit.
 */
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

        private void Start()
        {
            AchievementObjectScript[] achievements = Resources.LoadAll<AchievementObjectScript>("Achievements");

            if (achievements != null && achievementPanelAsset != null)
            {
                // Array.Sort uses the achievements' own comparison, so panels appear in that
                // order, not in load order.
                Array.Sort(achievements);

                IDictionary<AchievementObjectScript, KeyValuePair<uint, float>> achieved = AchievementsManager.Achieved;

                foreach (AchievementObjectScript achievement in achievements)
                {
                    GameObject panel = Instantiate(achievementPanelAsset);

                    if (Add(panel, out AchievementPanelControllerScript panelController))
                    {
                        KeyValuePair<uint, float> progress;

                        // An achievement missing from Achieved leaves progress at its default of 0
                        // and 0.0. The panel receives those values together with hideNonAchieved.
                        achieved.TryGetValue(achievement, out progress);

                        panelController.Fill(achievement, progress.Key, progress.Value, hideNonAchieved);
                    }
                }

                // Resize runs once, after all panels are added, so the content fits the full list.
                Resize();
            }
        }
    }
}
