/*
 * Keeps achievement progress in memory, loaded lazily from SaveGame, and writes it back when it
 * changes. Each entry maps an achievement to its progress count and leftover time. Achieve
 * advances an entry, IsAchieved reads it, and Clear empties the map. Save copies the map into
 * SaveGame.Instance.Achievements and can also write it to file. Every public entry point first
 * builds the map if it does not exist yet, and valuesChanged records whether Save has anything to
 * write.
 */
using CubedSnake.Data;
using CubedSnake.Managers;
using CubedSnake.Objects;
using System.Collections.Generic;

namespace CubedSnake {
    public static class AchievementsManager {
        public static IDictionary<AchievementObjectScript, KeyValuePair<uint, float>> Achieved {
            get {
                if (achieved == null) {
                    ReloadAchievements();
                }

                // Returns a copy, so callers cannot change the stored progress through it.
                return new Dictionary<AchievementObjectScript, KeyValuePair<uint, float>>(achieved);
            }
        }

        private static Dictionary<AchievementObjectScript, KeyValuePair<uint, float>> achieved;
        private static bool valuesChanged;

        private static void ReloadAchievements() {
            if (achieved == null) {
                achieved = new Dictionary<AchievementObjectScript, KeyValuePair<uint, float>>();
            } else {
                achieved.Clear();
            }

            // Entries with a null achievement are skipped; a repeated achievement in the save
            // makes Dictionary.Add throw.
            foreach (AchievementProgressData progress in SaveGame.Instance.Achievements) {
                if (progress.Achievement != null) {
                    achieved.Add(progress.Achievement, new KeyValuePair<uint, float>(progress.progress, progress.time));
                }
            }
        }

        public static void Save() {
            Save(true);
        }

        public static void Save(bool saveToFile) {
            // Skipped entirely when nothing changed since the last save; the flag is cleared
            // before writing.
            if (valuesChanged) {
                valuesChanged = false;

                if (achieved == null) {
                    ReloadAchievements();
                }

                HashSet<AchievementProgressData> achievedList = new HashSet<AchievementProgressData>();

                foreach (KeyValuePair<AchievementObjectScript, KeyValuePair<uint, float>> achievement in achieved) {
                    achievedList.Add(new AchievementProgressData(achievement.Key, achievement.Value.Key, achievement.Value.Value));
                }

                SaveGame.Instance.Achievements = Utils.ToArray<AchievementProgressData>(achievedList);

                // With saveToFile false only the in-memory SaveGame is updated.
                if (saveToFile) {
                    SaveGame.Save();
                }

                achievedList.Clear();
            }
        }

        public static bool Achieve(AchievementObjectScript achievement, float elapsedTime = 0) {
            bool achievedAchievement = false;

            if (achievement != null) {
                if (achieved == null) {
                    ReloadAchievements();
                }

                uint currentProgress = 0;
                float remainingTime = elapsedTime;
                bool doUpdate = true;

                if (achieved.ContainsKey(achievement)) {
                    currentProgress = achieved[achievement].Key;

                    remainingTime += achieved[achievement].Value;

                    doUpdate = (achievement.RequiredProgress > currentProgress);
                } else {
                    // A first call stores progress 1 at once, but currentProgress stays 0 below,
                    // so the steps that follow recompute this entry and overwrite it.
                    achieved.Add(achievement, new KeyValuePair<uint, float>(1, elapsedTime));
                }

                if (doUpdate) {
                    if (achievement.IsTimed) {
                        // Carried time is spent in RequiredTime chunks. Example: RequiredTime 10,
                        // RequiredProgress 3, stored (1, 4) and elapsedTime 17 give 21; two steps
                        // reach progress 3 with 1 left, the loop stops at the limit, and
                        // completion then resets the time to 0.
                        while (achievement.RequiredProgress > currentProgress && remainingTime >= achievement.RequiredTime) {
                            remainingTime -= achievement.RequiredTime;
                            currentProgress++;
                        }
                    } else {
                        currentProgress++;
                        remainingTime = 0;
                    }

                    achievedAchievement = (achievement.RequiredProgress == currentProgress);

                    if (achievedAchievement) {
                        remainingTime = 0;
                    }

                    // Keeps the stored progress from going past RequiredProgress.
                    if (achievement.RequiredProgress >= currentProgress) {
                        achieved[achievement] = new KeyValuePair<uint, float>(currentProgress, remainingTime);

                        valuesChanged = true;
                    }

                    if (achievedAchievement) {
                        if (AchievementsManagerScript.Instance != null) {
                            AchievementsManagerScript.Instance.OnAchieve(achievement);
                        }

                        // Completion is written to file at once.
                        Save();
                    }
                }
            }

            return achievedAchievement;
        }

        public static bool IsAchieved(AchievementObjectScript achievement) {
            bool achievedAchievement = false;

            if (achievement != null) {
                if (achieved == null) {
                    ReloadAchievements();
                }

                if (achieved.ContainsKey(achievement)) {
                    // Progress at or above RequiredProgress counts as achieved; an achievement
                    // with no entry is not achieved.
                    achievedAchievement = (achieved[achievement].Key >= achievement.RequiredProgress);
                }
            }

            return achievedAchievement;
        }

        public static void Clear() {
            if (achieved == null) {
                achieved = new Dictionary<AchievementObjectScript, KeyValuePair<uint, float>>();
            } else {
                achieved.Clear();
            }

            // Forced, so the empty list is written to file even if nothing had been stored.
            valuesChanged = true;

            Save();
        }
    }
}
