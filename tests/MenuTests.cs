/*
 * Drives the menus with the example's text commands (key, click, toggle, type, frames) and checks
 * the scene text, the save game and the managers after each step. MainMenu sets the first-launch
 * flags before Program.Start, so it runs before any command. Restart between steps then shows what
 * the save kept. The last two tests build a selection and a clock component by hand. Each object
 * stays inactive while its private fields are set, so enabling starts with those values.
 */
using System.Linq;
using CubedSnake;
using CubedSnake.Controllers;
using CubedSnake.Managers;
using CubedSnake.Objects;
using Example;
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.UI;
using Xunit;

namespace Tests
{
    /// <summary>The menus, played through the example's commands as a player types them.</summary>
    public class MenuTests : GameTest
    {
        /// <summary>The main menu after the intro; the first-launch dialogs answered before, unless asked.</summary>
        private static void MainMenu(bool firstLaunch = false)
        {
            // Set before Program.Start. With firstLaunch false, the consent and tutorial dialogs
            // count as already seen and do not appear.
            SaveGame.Instance.CollectAnonymousDataDialogSeen = !firstLaunch;
            SaveGame.Instance.TutorialSeen = !firstLaunch;
            Program.Start();
            // Space leaves the intro, and two frames bring up the main menu.
            Run("key Space", "frames 2");
        }

        private static T Item<T>(string path) where T : Object
        {
            return ResourcesCache.Load<T>(path);
        }

        [Fact]
        public void IntroWaitsForAKeyThenShowsTheMainMenu()
        {
            Program.Start();
            // Sixty frames with no key stay on the intro.
            Run("frames 60");
            Assert.StartsWith("IntroScene\nCubed Snake\nPress any key\n", Screen());
            Run("key Space", "frames 2");
            Assert.StartsWith("MainMenuScene\nCubed Snake\n", Screen());
        }

        [Fact]
        public void FirstLaunchAsksForConsentThenOffersTheTutorialOnce()
        {
            MainMenu(true);
            string screen = Screen();
            Assert.Contains("Anonymous data", screen);
            // Consent comes first; the tutorial question waits until it is answered.
            Assert.DoesNotContain("Do you want to play the tutorial?", screen);
            // The consent dialog's background is cyan.
            Assert.Equal(Color.cyan, Object.FindObjectOfType<DialogControllerScript>().GetComponent<Image>().color);

            Run("click Yes");
            // Yes here opts out: DisableCollectingAnonymousData turns true.
            Assert.True(SaveGame.Instance.DisableCollectingAnonymousData);
            Assert.DoesNotContain("Anonymous data", Screen());
            Assert.Contains("Do you want to play the tutorial?", Screen());
            Run("click No");
            Assert.DoesNotContain("Do you want to play the tutorial?", Screen());

            // The next start asks nothing; the tutorial stays in the menu until completed.
            Restart();
            Program.Start();
            Run("key Space", "frames 2");
            screen = Screen();
            Assert.DoesNotContain("Anonymous data", screen);
            Assert.DoesNotContain("Do you want to play the tutorial?", screen);
            Assert.True(SaveGame.Instance.DisableCollectingAnonymousData);
            Run("click Tutorial");
            // The Tutorial button asks the same question, and Yes starts the tutorial round.
            Assert.Contains("Do you want to play the tutorial?", Screen());
            Run("click Yes", "frames 2");
            Assert.StartsWith("GameScene\n", Screen());
            Assert.True(GameManager.IsTutorial);
        }

        [Fact]
        public void MainMenuOpensEveryScreenAndBackReturns()
        {
            MainMenu();
            // The lobby comes before the options: leaving it must end it, or Options would lead back to it.
            string[][] screens = { new[] { "Play", "GamemodesScene" }, new[] { "Inventory", "InventoryScene" }, new[] { "Shop", "ShopScene" },
                new[] { "Highscores", "HighscoresScene" }, new[] { "Online highscores", "OnlineHighscoreScene" }, new[] { "Achievements", "AchievementsScene" },
                new[] { "Music", "MusicScene" }, new[] { "Multiplayer", "MultiplayerLobbyScene" }, new[] { "Options", "OptionsScene" } };
            // Each pair is a main-menu button and the scene it opens; Back from every one returns
            // to the main menu.
            foreach (string[] screen in screens)
            {
                Run("click " + screen[0], "frames 2");
                Assert.StartsWith(screen[1] + "\n", Screen());
                Run("click Back", "frames 2");
                Assert.StartsWith("MainMenuScene\n", Screen());
            }
            // Backing out of the lobby left no lobby manager alive.
            Assert.Null(MultiplayerLobbyManagerScript.Instance);
            Run("click Exit");
            // Exit quits the program.
            Assert.True(Program.HasQuit);
        }

        [Fact]
        public void GamemodeListSelectsOneOfflineGamemodeAndStartsItAtTheSavedDifficulty()
        {
            SaveGame.Instance.Options.Difficulty = EDifficulty.Hard;
            MainMenu();
            Run("click Play", "frames 2");
            string screen = Screen();
            // Only offline gamemodes are listed, none selected, with no Start button until one is.
            Assert.Contains("[ ] Meteorites", screen);
            Assert.DoesNotContain("Online classic", screen);
            Assert.DoesNotContain("Start", screen);

            Run("toggle Meteorites");
            Assert.Contains("Start", Screen());
            // Selecting Classic deselects Meteorites: one gamemode at a time.
            Run("toggle Classic");
            Assert.Contains("[x] Classic", Screen());
            Assert.Contains("[ ] Meteorites", Screen());
            // Toggling the selected one off leaves none and hides Start again.
            Run("toggle Classic");
            Assert.DoesNotContain("Start", Screen());

            Run("toggle Multi color", "click Start", "frames 2");
            Assert.StartsWith("GameScene\n", Screen());
            // The chosen gamemode runs at the difficulty saved in the options.
            Assert.Equal((EGamemode.MultiColor, EDifficulty.Hard), (GameManager.Gamemode.Gamemode, GameManager.Difficulty));
        }

        [Fact]
        public void LocalHighscoresShowTheBestTenOfTheChosenGamemode()
        {
            // Eleven Classic entries scoring 100 to 1100, and one MultiColor entry that the
            // Classic list must not show.
            for (int i = 1; i <= 11; i++)
            {
                Highscore.AddEntry("Player" + i, (uint)i, i * 100, EGamemode.Classic, EDifficulty.Easy);
            }
            Highscore.AddEntry("Colourful", 3, 5000, EGamemode.MultiColor, EDifficulty.Hard);
            MainMenu();
            Run("click Highscores", "frames 2", "toggle Classic", "click Show", "frames 2");

            string[] lines = Screen().Split('\n');
            Assert.Equal("HighscoreScene", lines[0]);
            string[] names = lines.Where(l => l.StartsWith("Player")).ToArray();
            // Range(2, 10) is 2 to 11; reversed, it gives the best ten from Player11 down to
            // Player2, with Player1's 100 left out.
            Assert.Equal(Enumerable.Range(2, 10).Reverse().Select(i => "Player" + i), names);
            Assert.DoesNotContain("Colourful", lines);
            // Space leaves the list for the main menu.
            Run("key Space", "frames 2");
            Assert.StartsWith("MainMenuScene\n", Screen());
        }

        [Fact]
        public void OnlineHighscoresShowAnotherPlayersEntry()
        {
            // A fresh name, so entries from other runs on the server cannot match.
            string name = "Online" + System.Guid.NewGuid().ToString("N").Substring(0, 8);
            // Player B posts the entry; player A then reads it through the online list.
            Player("B");
            CubedSnakeMasterServer.CreateSession();
            Highscore.AddEntry(name, 9, 987, EGamemode.Meteorites, EDifficulty.Hard);

            Player("A");
            MainMenu();
            Run("click Online highscores", "frames 2", "toggle Meteorites", "click Show", "frames 2");
            string screen = Screen();
            Assert.StartsWith("HighscoreScene\n", screen);
            Assert.Contains(name + "\n9\n987\nHard\n", screen);
        }

        [Fact]
        public void AchievementShowsANoticeAndTheListHidesTheOthers()
        {
            MainMenu();
            AchievementObjectScript early = Item<AchievementObjectScript>("Achievements/TimeToDieEarly");
            // Achieve is true on the first achieving, and a notice shows at once.
            Assert.True(AchievementsManager.Achieve(early));
            Assert.Contains("Time to die early", Screen());
            // After four one-second frames the notice is gone.
            Run("frames 4 1");
            Assert.DoesNotContain("Time to die early", Screen());

            Run("click Achievements", "frames 2");
            string screen = Screen();
            Assert.Contains("Time to die early\n", screen);
            Assert.Contains("5 P\nAchieved\n", screen);
            // Every achievement but the achieved one is hidden behind question marks.
            int hidden = Resources.LoadAll<AchievementObjectScript>("Achievements").Length - 1;
            Assert.Equal(hidden, screen.Split('\n').Count(l => l == "????????"));

            // The game scene's timed achievement counts the seconds played, in three steps of 60.
            GameManager.Start(Item<GamemodeObjectScript>("Gamemodes/ClassicGamemode"), EDifficulty.Medium);
            // Seventy one-second frames in a round, then out to the list: the marathon shows 68 of
            // 180 seconds.
            Run("frames 70 1", "key Escape", "click Exit", "frames 2", "click Achievements", "frames 2");
            Assert.Contains("????????\nSpend three minutes on the cube.\n50 P\n68 of 180 seconds\n", Screen());
            GameManager.Restart();
            // After a restart, 113 more one-second frames are not yet enough; the next one earns
            // the achievement.
            Run("frames 113 1");
            Assert.DoesNotContain("Snake marathon", Screen());
            Run("frames 1 1");
            Assert.Contains("Snake marathon", Screen());
        }

        [Fact]
        public void InventorySelectsOneItemPerTypeAndSellsForHalfThePrice()
        {
            InventoryItemObjectScript wood = Item<InventoryItemObjectScript>("InventoryItems/WoodStageSkin");
            InventoryItemObjectScript gold = Item<InventoryItemObjectScript>("InventoryItems/GoldSnakeSkin");
            // Gold is added twice, so its panel shows x2.
            Inventory.AddItem(wood);
            Inventory.AddItem(gold);
            Inventory.AddItem(gold);
            MainMenu();
            Run("click Inventory", "frames 2");
            Assert.Contains("[ ] Gold\n", Screen());
            Assert.Contains("x2\n", Screen());

            Renderer stage = GameObject.Find("StageObject").GetComponent<Renderer>();
            // Selecting the stage skin puts its material on the stage; deselecting it restores
            // DefaultStage.
            Run("toggle Wood");
            Assert.Same(wood, Inventory.GetSelectedItem(EInventoryItemType.StageSkin));
            Assert.Same(wood.SkinMaterial, stage.material);
            Run("toggle Wood");
            Assert.Null(Inventory.GetSelectedItem(EInventoryItemType.StageSkin));
            Assert.Equal("DefaultStage", stage.material.name);

            // Two owned: the third sale of the same panel finds nothing left and pays nothing.
            InventoryItemPanelController panel = Program.Find<InventoryItemPanelController>("Gold");
            Assert.True(panel.Sell());
            Assert.True(panel.Sell());
            Assert.False(panel.Sell());
            Assert.Equal(0u, Inventory.GetQuantity(gold));
            // Each sale pays half the price, so two sales pay one full Price.
            Assert.Equal(gold.Price, SaveGame.Instance.Money);
        }

        [Fact]
        public void ShopBuysWhatTheMoneyReachesAndSavesIt()
        {
            // The player starts with 100 cubes; Buy is hidden until an entry is selected.
            Wallet.Earn(100);
            MainMenu();
            Run("click Shop", "frames 2");
            Assert.Contains("100 C", Screen());
            Assert.DoesNotContain("Buy", Screen());

            Run("toggle Red", "click Buy");
            // Red costs 50, leaving 50; Gold costs more than that, and Buy changes nothing.
            Assert.Contains("50 C", Screen());
            Run("toggle Gold", "click Buy");
            Assert.Contains("50 C", Screen());

            // The previous entry's off-event may come after the new entry's on-event: the new one stays selected.
            Run("toggle Blue");
            Program.Find<Toggle>("Gold").onValueChanged.Invoke(false);
            // Blue stays selected and takes the last 50.
            Run("click Buy");
            Assert.Contains("Shop\n0 C\n", Screen());

            // After Restart the save holds Red and Blue, no Gold, and no money.
            Restart();
            Assert.Equal(1u, Inventory.GetQuantity(Item<InventoryItemObjectScript>("InventoryItems/RedSnakeColor")));
            Assert.Equal(0u, Inventory.GetQuantity(Item<InventoryItemObjectScript>("InventoryItems/GoldSnakeSkin")));
            Assert.Equal(1u, Inventory.GetQuantity(Item<InventoryItemObjectScript>("InventoryItems/BlueStageColor")));
            Assert.Equal(0, SaveGame.Instance.Money);
        }

        [Fact]
        public void MusicPlaysTheChosenTitleUnmutedAndTheSpeakerMutes()
        {
            MainMenu();
            Run("click Music", "frames 2");
            Assert.Contains("Cube theme", Screen());
            // The speaker image shows the mute state through its sprite's name.
            Image speaker = GameObject.Find("Speaker").GetComponent<Image>();

            Run("click Mute / unmute");
            Assert.True(AudioManager.IsMuted);
            Assert.Equal("Muted", speaker.sprite.name);

            // Playing a title unmutes: the first AudioSource loops CubeTheme unmuted.
            Run("toggle Cube theme", "click Play");
            AudioSource music = AudioManagerScript.Instance.GetComponents<AudioSource>()[0];
            Assert.Equal(("CubeTheme", true, true, false), (music.clip.name, music.isPlaying, music.loop, music.mute));
            Assert.False(AudioManager.IsMuted);
            Assert.Equal("Unmuted", speaker.sprite.name);
        }

        [Fact]
        public void OptionsApplyDifficultyDPadAndNameWhichReachesTheMasterServer()
        {
            // A fresh name, so the server lookup finds only this test's user.
            string name = "Ann" + System.Guid.NewGuid().ToString("N").Substring(0, 8);
            SaveGame.Instance.Options.DefaultPlayerName = name;
            // A session is opened for the player before the options change the name.
            CubedSnakeMasterServer.CreateSession();
            MainMenu();
            Run("click Options", "frames 2");
            Assert.Contains("Medium\n", Screen());
            Assert.Contains("[ ] Virtual D-pad\n", Screen());
            Assert.Contains("[" + name + "]\n", Screen());

            // Two clicks on > show Hard, and a name of spaces only is not saved.
            Run("click >", "click >", "toggle Virtual D-pad", "type PlayerNameInputField   ", "click Save");
            Assert.Contains("Hard\n", Screen());
            Assert.Equal(name, SaveGame.Instance.Options.DefaultPlayerName);
            Run("type PlayerNameInputField New" + name, "click Save");

            // All three options come back after Restart.
            Restart();
            Assert.Equal((EDifficulty.Hard, true, "New" + name), (SaveGame.Instance.Options.Difficulty, SaveGame.Instance.Options.VirtualDPadEnabled, SaveGame.Instance.Options.DefaultPlayerName));
            // As another player, looking up the old name finds one user, now named New plus the
            // old name.
            Player("B");
            CubedSnakeMasterServer.CreateSession();
            Assert.Equal("New" + name, CubedSnakeMasterServer.FindUsers(name).FoundUsers.Single().Name);
        }

        [Fact]
        public void EnumSelectionStepsWithinItsTypeLoopsAndFallsBackToNames()
        {
            // RectTransform because Text requires one. The object stays inactive while the private
            // fields are set, so enabling starts with them.
            GameObject go = new GameObject("Selection", typeof(RectTransform));
            go.SetActive(false);
            Text text = go.AddComponent<Text>();
            SelectionUIControllerScript selection = go.AddComponent<SelectionUIControllerScript>();
            Engine.Set(selection, "enumTypeName", "CubedSnake.ECubeSide");
            Engine.Set(selection, "selectionText", text);
            Engine.Set(selection, "translations", new[] { Resources.Load<TranslationObjectScript>("Translations/Easy") });
            go.SetActive(true);
            // One frame fills the entries: index 0 shows the one translation given.
            Engine.Frame(0.1f);
            Assert.Equal("Easy", text.text);

            // Without loopSelection, a decrement at 0 stays at 0.
            selection.DecrementSelection();
            Assert.Equal(0u, selection.SelectionIndex);
            selection.IncrementSelection();
            // Index 1 has no translation, so it shows the enum name.
            Assert.Equal("Bottom", text.text);
            selection.SelectionIndex = 6;
            // Setting 6 reads back as 1.
            Assert.Equal(1u, selection.SelectionIndex);
            selection.SelectionIndex = 5;
            selection.IncrementSelection();
            // From 5, an increment shows Right.
            Assert.Equal("Right", text.text);

            Engine.Set(selection, "loopSelection", true);
            // With looping on, going past the end returns to the first entry, and going before the
            // first returns to the last.
            selection.IncrementSelection();
            Assert.Equal("Easy", text.text);
            selection.DecrementSelection();
            Assert.Equal("Right", text.text);

            Engine.Set(selection, "enumTypeName", "CubedSnake.NoSuchEnum");
            // An enum type that does not exist leaves no entries: empty text, index 0 and one
            // error logged.
            selection.UpdateEntries();
            selection.IncrementSelection();
            Assert.Equal(("", 0u), (text.text, selection.SelectionIndex));
            Assert.Single(Errors);
        }

        [Fact]
        public void ClockCatchesUpMissedTicksAndRestartsItsPeriodWhenToggled()
        {
            GameObject go = new GameObject("Clock");
            go.SetActive(false);
            // Inactive while onTick and the 0.1 s period are set, so enabling starts with them.
            ClockControllerScript clock = go.AddComponent<ClockControllerScript>();
            int ticks = 0;
            UnityEvent onTick = new UnityEvent();
            onTick.AddListener(() => ticks++);
            Engine.Set(clock, "onTick", onTick);
            Engine.Set(clock, "time", 0.1f);
            go.SetActive(true);

            // 0.35 s is three whole periods, so 3 ticks, with 0.05 s left over.
            Engine.Frame(0.35f);
            Assert.Equal(3, ticks);
            // 0.05 + 0.04 = 0.09 s, still short; 0.02 more makes 0.11 s and the fourth tick.
            Engine.Frame(0.04f);
            Assert.Equal(3, ticks);
            Engine.Frame(0.02f);
            Assert.Equal(4, ticks);

            // While stopped, a full second adds nothing. Once restarted, the period begins again,
            // so 0.09 s gives no tick and 0.11 s gives the fifth.
            clock.IsRunning = false;
            Engine.Frame(1f);
            clock.IsRunning = true;
            Engine.Frame(0.09f);
            Assert.Equal(4, ticks);
            Engine.Frame(0.02f);
            Assert.Equal(5, ticks);
        }
    }
}
