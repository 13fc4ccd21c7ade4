/*
 * Checks that the save game carries inventory, options, money, highscores and achievement progress
 * across a Restart, and that a tampered highscore list is discarded. Each test changes state
 * through the game's static services, calls Restart, and then reads the same services again. Test
 * achievements are built and registered by Achievement and unregistered in a finally block.
 */
using System.Collections.Generic;
using System.IO;
using System.Linq;
using CubedSnake;
using CubedSnake.Data;
using CubedSnake.Objects;
using UnityEngine;
using Xunit;

namespace Tests
{
    /// <summary>The save game: what is saved comes back on the next start; an edited highscore list does not.</summary>
    public class SaveGameTests : GameTest
    {
        [Fact]
        public void SavedGameLoadsBackInventoryOptionsMoneyAndHighscores()
        {
            InventoryItemObjectScript gold = ResourcesCache.Load<InventoryItemObjectScript>("InventoryItems/GoldSnakeSkin");
            InventoryItemObjectScript red = ResourcesCache.Load<InventoryItemObjectScript>("InventoryItems/RedSnakeColor");
            Inventory.AddItem(gold);
            // Adding gold twice gives a quantity of 2 after the reload. Red was added but never
            // selected, so no colour modifier comes back as selected.
            Inventory.AddItem(gold);
            Inventory.AddItem(red);
            Inventory.SelectItem(gold, true);
            SaveGame.Instance.Options.DefaultPlayerName = "Ann";
            SaveGame.Instance.Options.Difficulty = EDifficulty.Hard;
            SaveGame.Instance.Options.VirtualDPadEnabled = true;
            // Money earned through Wallet is read back from SaveGame after the restart.
            Wallet.Earn(250);
            Highscore.AddEntry("Ann", 12, 3400, EGamemode.Meteorites, EDifficulty.Easy);

            Restart();
            Assert.Equal((2u, 1u), (Inventory.GetQuantity(gold), Inventory.GetQuantity(red)));
            Assert.Same(gold, Inventory.GetSelectedItem(EInventoryItemType.SnakeSkin));
            Assert.Null(Inventory.GetSelectedItem(EInventoryItemType.SnakeColorModifier));
            OptionsData options = SaveGame.Instance.Options;
            Assert.Equal(("Ann", EDifficulty.Hard, true), (options.DefaultPlayerName, options.Difficulty, options.VirtualDPadEnabled));
            Assert.Equal(250, SaveGame.Instance.Money);
            HighscoreData entry = Highscore.Entries.Highscore.Single();
            Assert.Equal(("Ann", 12u, 3400L, EGamemode.Meteorites, EDifficulty.Easy), (entry.name, entry.size, entry.score, entry.gamemode, entry.difficulty));
        }

        /// <summary>
        /// Builds an achievement needing requiredProgress steps, each of which needs requiredTime
        /// seconds (0 means no time is needed), and makes it loadable under "Achievements/" plus
        /// its name.
        /// </summary>
        private static AchievementObjectScript Achievement(string name, uint requiredProgress, float requiredTime)
        {
            AchievementObjectScript achievement = ScriptableObject.CreateInstance<AchievementObjectScript>();
            achievement.name = name;
            Engine.Set(achievement, "requiredProgress", requiredProgress);
            Engine.Set(achievement, "requiredTime", requiredTime);
            Resources.Register("Achievements/" + name, achievement);
            return achievement;
        }

        [Fact]
        public void AchievementsKeepTheirProgressAcrossStarts()
        {
            // The assets are all plain: a multi-step and a timed one are made here.
            AchievementObjectScript plain = Resources.Load<AchievementObjectScript>("Achievements/ThisIsSnake");
            AchievementObjectScript steps = Achievement("TestThreeSteps", 3, 0f);
            AchievementObjectScript timed = Achievement("TestTwiceTenSeconds", 2, 10f);
            try
            {
                Assert.True(AchievementsManager.Achieve(plain));
                // An achievement already achieved reports false on a second call.
                Assert.False(AchievementsManager.Achieve(plain));
                Assert.False(AchievementsManager.Achieve(steps));
                Assert.False(AchievementsManager.Achieve(steps));
                // Progress is kept as a pair of completed steps and accumulated time. After 6 s of
                // the 10 s step, it stands at (0, 6).
                Assert.False(AchievementsManager.Achieve(timed, 6f));
                AchievementsManager.Save();

                Restart();
                Assert.True(plain.IsAchieved);
                Assert.Equal(new KeyValuePair<uint, float>(2, 0f), AchievementsManager.Achieved[steps]);
                Assert.Equal(new KeyValuePair<uint, float>(0, 6f), AchievementsManager.Achieved[timed]);
                Assert.True(AchievementsManager.Achieve(steps));
                Assert.False(AchievementsManager.Achieve(timed, 6f));
                // 6 + 6 = 12 s passes the 10 s step, so progress becomes 1 and the 2 s over the
                // limit carry forward. Adding 8 s then reaches 10 s for the second step.
                Assert.Equal(new KeyValuePair<uint, float>(1, 2f), AchievementsManager.Achieved[timed]);
                Assert.True(AchievementsManager.Achieve(timed, 8f));

                Restart();
                // No Save call comes before this Restart, yet both completed achievements stay
                // achieved.
                Assert.True(steps.IsAchieved);
                Assert.True(timed.IsAchieved);
            }
            finally
            {
                Resources.Register("Achievements/" + steps.name, null);
                Resources.Register("Achievements/" + timed.name, null);
            }
        }

        [Fact]
        public void EditedHighscoreListIsWiped()
        {
            Highscore.AddEntry("Ann", 5, 4242, EGamemode.Classic, EDifficulty.Easy);
            // AddEntry has already written the save file, since the score appears in it right
            // away.
            string save = File.ReadAllText(SaveGame.RecommendedFileName);
            Assert.Contains(":4242", save);
            File.WriteAllText(SaveGame.RecommendedFileName, save.Replace(":4242", ":999999"));

            Restart();
            // The edited score fails the check, so the whole list is dropped on load, not just the
            // edited entry.
            Assert.Empty(Highscore.Entries.Highscore);
            Restart();
            // After one more Restart, the stored list passes the check against Highscore.SECRET
            // again.
            Assert.True(SaveGame.Instance.Highscore.IsCorrect(Highscore.SECRET));
        }
    }
}
