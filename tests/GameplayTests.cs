/*
 * Plays rounds of each gamemode through the example's game scene and checks the snakes' cells,
 * score, size and effects, and the text on screen. Round starts the program, seeds the randomness,
 * starts a gamemode at Medium, runs the countdown and stores the player's snake in snake, so every
 * test that reads snake calls Round first. Ticks advances play cell by cell and Turn presses a key
 * for one zero-length frame. Place moves a pellet onto a chosen cell, so an eat happens on a
 * counted tick. Mode can narrow a gamemode to one pellet prefab, so a test knows what spawns.
 */
using System.Linq;
using CubedSnake;
using CubedSnake.Controllers;
using CubedSnake.Data;
using CubedSnake.Managers;
using CubedSnake.Objects;
using Example;
using UnityEngine;
using Xunit;

namespace Tests
{
    /// <summary>
    /// Rounds of each gamemode in the example's game scene. Frames of one tick (Medium) make each
    /// frame move every snake by one cell; a turn is a key pressed for a frame of no time.
    /// </summary>
    public class GameplayTests : GameTest
    {
        /// <summary>
        /// Seconds per Ticks step: two ticks are 0.3 s and fourteen are 2.1 s, the gaps the combo
        /// test compares.
        /// </summary>
        private const float Tick = 0.15f;

        /// <summary>The player's snake: it starts on the front face at (0, 0, -16), screen up is +y.</summary>
        private SnakeControllerScript snake;

        /// <summary>The gamemode asset; with a pellet prefab named, only that pellet is spawned.</summary>
        private static GamemodeObjectScript Mode(string name, string pellet = null)
        {
            GamemodeObjectScript mode = Resources.Load<GamemodeObjectScript>("Gamemodes/" + name + "Gamemode");
            // With a pellet named, the whole randomness array is replaced by a single entry
            // holding that prefab; without one, the asset keeps its own list.
            if (pellet != null)
            {
                RandomnessData randomness = new RandomnessData();
                Engine.Set(randomness, "pellet", Resources.Load<GameObject>("Prefabs/" + pellet));
                Engine.Set(mode, "randomness", new[] { randomness });
            }
            return mode;
        }

        /// <summary>Starts the round as the gamemodes menu does (Medium) and runs the countdown.</summary>
        private void Round(string name, string pellet = null, int seed = 1)
        {
            Program.Start();
            // Seeded just before the round starts, so the spawns the round makes are the same on
            // every run of a test.
            Random.InitState(seed);
            GameManager.Start(Mode(name, pellet), EDifficulty.Medium);
            // Three frames let the game scene appear before its HUD is checked.
            Frames(3);
            // Before the countdown the HUD shows score 0 and size 3, then an optional phase line
            // such as the Green 10 that MultiColor shows, then the countdown's 3.
            Assert.Matches("^GameScene\nScore\n0\nSize\n3\n(Green 10\n)?3\n", Screen());
            // Three one-second frames run out the countdown, after which GO! is on screen.
            Frames(3, 1f);
            // Single throws unless exactly one snake is the player's; AI snakes, as in FeastRally,
            // are skipped.
            snake = Object.FindObjectsOfType<SnakeControllerScript>().Single(s => s.IsPlayer);
        }

        private static void Ticks(int count)
        {
            Frames(count, Tick);
        }

        private static void Turn(KeyCode key)
        {
            // The key is down for just one frame of zero seconds, so the turn is read while
            // nothing moves; it is released before the next frame, so no later frame reads it
            // again.
            Input.SetKey(key, true);
            Engine.Frame(0f);
            Input.SetKey(key, false);
        }

        private static PelletControllerScript[] Pellets()
        {
            return Object.FindObjectsOfType<PelletControllerScript>();
        }

        /// <summary>Moves a pellet of the round onto the cell.</summary>
        private static void Place(Vector3 cell, PelletControllerScript pellet)
        {
            pellet.SyncedTransform.Position = cell;
        }

        private static Vector3 Cell(int x, int y, int z)
        {
            return new Vector3(x, y, z);
        }

        [Fact]
        public void SnakeWaitsForItsFirstTurnThenCrossesAnEdgeKeepingTheScreenDirection()
        {
            Round("Classic");
            Assert.Contains("GO!\nTurn to start: arrow keys, swipe or D-pad\n", Screen());
            // Without a first turn the snake does not move: three ticks leave it on its start
            // cell.
            Ticks(3);
            Assert.Equal(Cell(0, 0, -16), snake.transform.position);

            Turn(KeyCode.UpArrow);
            // Sixteen ticks up take y from 0 to 16, the top edge of the front face, and the hint
            // is gone once the snake moves.
            Ticks(16);
            Assert.Equal(Cell(0, 16, -16), snake.transform.position);
            Assert.DoesNotContain("Turn to start", Screen());
            // The seventeenth tick crosses the edge: the head lands on the top face at z -15
            // instead of y 17.
            Ticks(1);
            Assert.Equal(Cell(0, 16, -15), snake.transform.position);
            // Rotating up by the snake's rotation gives its heading. Rounding removes float error
            // before it is compared with +z, the way forward on the top face.
            Vector3 up = snake.CurrentRotation * Vector3.up;
            Assert.Equal(Cell(0, 0, 1), new Vector3(Mathf.Round(up.x), Mathf.Round(up.y), Mathf.Round(up.z)));
            // The camera's target rotation matches the snake's, so screen up still means forward.
            Assert.Equal(snake.CurrentRotation, CameraManagerScript.Instance.NewRotation);
            Ticks(1);
            Assert.Equal(Cell(0, 16, -14), snake.transform.position);

            // A reverse turn is dropped; a side turn is a screen direction on the new face.
            Turn(KeyCode.DownArrow);
            Ticks(1);
            // The head goes on to z -13 as if no key had been pressed.
            Assert.Equal(Cell(0, 16, -13), snake.transform.position);
            Turn(KeyCode.LeftArrow);
            Ticks(1);
            // Left on the top face, seen from the turned camera, is -x.
            Assert.Equal(Cell(-1, 16, -13), snake.transform.position);
        }

        [Fact]
        public void EatingScoresGrowsPaysCubesCountsCombosAndKeepsThePellets()
        {
            Round("Classic");
            // Two cells up: the first tick reaches (0, 1, -16) and the second eats at (0, 2, -16).
            Place(Cell(0, 2, -16), Pellets().Single());
            Turn(KeyCode.UpArrow);
            Ticks(2);
            // One pellet gives 10 points, size 3 to 4, combo 1 and one cube of money.
            Assert.Equal((10L, 4u, 1u), (snake.Score, snake.Size, snake.PelletsCombo));
            Assert.Equal(1, SaveGame.Instance.Money);
            Assert.Contains("Score\n10\nSize\n4\n", Screen());
            // The new body part shows up one tick after the eat: still 3 parts now, 4 after the
            // next tick.
            Assert.Equal(3, Object.FindObjectsOfType<BodyPartControllerScript>().Length);
            Ticks(1);
            Assert.Equal(4, Object.FindObjectsOfType<BodyPartControllerScript>().Length);
            // The round still has exactly one pellet, now on a different cell.
            PelletControllerScript next = Pellets().Single();
            Assert.NotEqual(Cell(0, 2, -16), next.SyncedTransform.Position);

            // Eaten 0.3 s later the combo goes on; 2.1 s later it starts again.
            Place(Cell(0, 5, -16), next);
            // After tick 3 the head is on (0, 3, -16), so two ticks, 0.3 s, reach (0, 5, -16):
            // score 20, combo 2.
            Ticks(2);
            Assert.Equal((20L, 2u), (snake.Score, snake.PelletsCombo));
            // From (0, 5, -16), eleven ticks reach y 16, then three cross the edge to z -15, -14
            // and -13. That is fourteen ticks, or 2.1 s, long enough for the combo to start again
            // at 1.
            Place(Cell(0, 16, -13), Pellets().Single());
            Ticks(14);
            // Three pellets give 30 points and size 6.
            Assert.Equal((30L, 1u, 6u), (snake.Score, snake.PelletsCombo, snake.Size));
        }

        /// <summary>Eats the pellet one cell up, then runs a square: the head comes back to the start cell, where the tail is.</summary>
        private void EatThenBiteTheTail(string pellet)
        {
            Round("Classic", pellet);
            // Up eats at (0, 1, -16) and makes size 4; then left to (-1, 1, -16), down to (-1, 0,
            // -16) and right back to (0, 0, -16).
            Place(Cell(0, 1, -16), Pellets().Single());
            Turn(KeyCode.UpArrow);
            Ticks(1);
            Turn(KeyCode.LeftArrow);
            Ticks(1);
            Turn(KeyCode.DownArrow);
            Ticks(1);
            Turn(KeyCode.RightArrow);
            Ticks(1);
        }

        [Fact]
        public void SnakeDiesOnItsBodyUnlessGhostAndTheGameOverScreenShows()
        {
            // A selected death animation without a particle system plays at once.
            InventoryItemObjectScript fall = ScriptableObject.CreateInstance<InventoryItemObjectScript>();
            // The item is built in code with type DeathAnimation and the Falling animation state,
            // registered under InventoryItems/ with its name, then owned and selected.
            fall.name = "TestFallDeathAnimation";
            Engine.Set(fall, "type", EInventoryItemType.DeathAnimation);
            Engine.Set(fall, "animationName", "Falling");
            Resources.Register("InventoryItems/" + fall.name, fall);
            Inventory.AddItem(fall);
            Inventory.SelectItem(fall, true);
            // The finally registers null under the same path even if the round throws, so the item
            // is not left behind for other tests.
            try
            {
                EatThenBiteTheTail("Pellet");
            }
            finally
            {
                Resources.Register("InventoryItems/" + fall.name, null);
            }
            // Every body part is in the Falling state right after the bite.
            Assert.All(Object.FindObjectsOfType<BodyPartControllerScript>(), part => Assert.True(part.GetComponent<Animator>().GetCurrentAnimatorStateInfo(0).IsName("Falling")));
            Assert.False(snake.IsAlive);
            Assert.True(GameOverManager.IsGameOver);
            Assert.Contains("Game over\nPress any key\n", Screen());
            // Two more ticks leave the dead head on (0, 0, -16): nothing moves after death.
            Ticks(2);
            Assert.Equal(Cell(0, 0, -16), snake.transform.position);

            // A second round in the same test, this time with the ghost pellet: the same square
            // ends on the tail without a death.
            EatThenBiteTheTail("GhostPellet");
            Assert.True(snake.IsAlive);
            Assert.Contains("Ghost 5\n", Screen());
            // The next tick carries on right, through the body, to (1, 0, -16).
            Ticks(1);
            Assert.Equal(Cell(1, 0, -16), snake.transform.position);
            // Five one-second frames outlast the Ghost 5 shown on eating, and the effect is gone.
            Frames(5, 1f);
            Assert.Equal(EEffect.None, snake.Effect);
        }

        [Fact]
        public void InversePelletSwapsTheTurns()
        {
            Round("Classic", "InversePellet");
            Place(Cell(0, 1, -16), Pellets().Single());
            Turn(KeyCode.UpArrow);
            Ticks(1);
            // The pellet is eaten on the first tick, and Inverse is active from then on.
            Assert.Equal(EEffect.Inverse, snake.Effect);
            Turn(KeyCode.LeftArrow);
            Ticks(1);
            // Left now moves +x, from x 0 to 1.
            Assert.Equal(Cell(1, 1, -16), snake.transform.position);
            Turn(KeyCode.UpArrow);
            Ticks(1);
            // Up now moves -y, from y 1 back to 0.
            Assert.Equal(Cell(1, 0, -16), snake.transform.position);
        }

        [Fact]
        public void MultiColorChangesPhaseAndOnlyPelletsOfThePhasePay()
        {
            Round("MultiColor", "RedPellet");
            // The round starts in the green phase.
            Assert.True(GameManager.MultiColorIsGreen);
            Assert.Contains("Green 10\n", Screen());
            Place(Cell(0, 1, -16), Pellets().First());
            Turn(KeyCode.UpArrow);
            Ticks(1);
            // A red pellet in the green phase still grows the snake to 4 but gives no score, combo
            // or money.
            Assert.Equal((0L, 4u, 0u), (snake.Score, snake.Size, snake.PelletsCombo));
            Assert.Equal(0, SaveGame.Instance.Money);

            // 10 s after the start the phase turns red: a red pellet pays.
            Ticks(66);
            // One tick and 66 more are 67 ticks of 0.15 s, or 10.05 s, just past the 10 s at which
            // the phase turns red.
            Assert.False(GameManager.MultiColorIsGreen);
            Assert.Contains("Red 10\n", Screen());
            // The cell one ahead of the head in the direction it faces, so the next tick eats the
            // pellet there.
            Place(snake.transform.position + snake.CurrentRotation * Vector3.up, Pellets().First());
            Ticks(1);
            // In the red phase the red pellet pays 10 points and one cube.
            Assert.Equal(10L, snake.Score);
            Assert.Equal(1, SaveGame.Instance.Money);
        }

        [Fact]
        public void AiSnakeSteersToThePelletOnItsFace()
        {
            // Seed 3 fixes the FeastRally spawns. The AI snake is found by its start cell (16, 0,
            // 0), and Single requires exactly one snake there.
            Round("FeastRally", null, 3);
            SnakeControllerScript ai = Object.FindObjectsOfType<SnakeControllerScript>().Single(s => s.transform.position == Cell(16, 0, 0));
            PelletControllerScript[] pellets = Pellets();
            // Every pellet but the first is parked on the top face at y 16, z 8, with x from -4
            // upward (i = 1 gives -4), away from the AI's face.
            for (int i = 1; i < pellets.Length; i++)
            {
                Place(Cell(i - 5, 16, 8), pellets[i]);
            }
            // The first pellet goes on the AI's face, where x is 16.
            Place(Cell(16, 6, 3), pellets[0]);
            Ticks(15);
            // Within 15 ticks the AI has eaten it: 10 points, size 4. The player, never turned, is
            // still on its start cell.
            Assert.Equal((10L, 4u), (ai.Score, ai.Size));
            Assert.Equal(Cell(0, 0, -16), snake.transform.position);
        }

        private static MeteoriteControllerScript Meteorite()
        {
            return Object.FindObjectOfType<MeteoriteControllerScript>();
        }

        [Fact]
        public void MeteoritesLeaveAPelletWhereTheyMissAndKillWhereTheyHit()
        {
            Round("Meteorites");
            // There is no meteorite at the start; Until waits for the first one.
            Assert.Null(Meteorite());
            Assert.True(Until(() => Meteorite() != null));
            Vector3 target = Meteorite().ToPosition;
            // The target lies on the cube's surface: its largest absolute coordinate is 16.
            Assert.Equal(16f, Mathf.Max(Mathf.Abs(target.x), Mathf.Abs(target.y), Mathf.Abs(target.z)));
            Assert.True(Until(() => Meteorite() == null));
            // A missed meteorite leaves a pellet on its target cell, so the round now has two.
            Assert.Equal(2, Pellets().Length);
            Assert.Contains(Pellets(), p => p.SyncedTransform.Position == target);

            Assert.True(Until(() => Meteorite() != null));
            // The next meteorite is redirected onto the head, and it kills the snake when it
            // lands.
            Meteorite().ToPosition = snake.transform.position;
            Assert.True(Until(() => Meteorite() == null));
            Assert.False(snake.IsAlive);
            Assert.True(GameOverManager.IsGameOver);
            // Ten seconds of half-second frames after game over bring no new meteorite.
            Frames(20, 0.5f);
            Assert.Null(Meteorite());
        }

        [Fact]
        public void PauseStopsTheRoundResumeGoesOnRestartAndExit()
        {
            Round("Classic");
            Turn(KeyCode.UpArrow);
            Ticks(2);
            // The head is at (0, 2, -16); while the game is paused, five ticks move nothing.
            Run("key Escape");
            Assert.Contains("Paused\nResume\nRestart\nExit\n", Screen());
            Ticks(5);
            Assert.Equal(Cell(0, 2, -16), snake.transform.position);
            Run("click Resume");
            Assert.DoesNotContain("Paused", Screen());
            // After Resume, one tick moves it on to (0, 3, -16).
            Ticks(1);
            Assert.Equal(Cell(0, 3, -16), snake.transform.position);

            Run("key Escape", "click Restart", "frames 2");
            Assert.False(GameManager.IsPaused);
            // Restart runs the countdown again; the new round has a single snake on the start cell
            // with score 0.
            Frames(3, 1f);
            SnakeControllerScript restarted = Object.FindObjectsOfType<SnakeControllerScript>().Single();
            Assert.Equal((Cell(0, 0, -16), 0L), (restarted.transform.position, restarted.Score));
            Assert.DoesNotContain("Paused", Screen());
            // Time runs at normal speed after a restart from the pause menu, and again after Exit.
            Assert.Equal(1f, Time.timeScale);

            Run("key Escape", "click Exit", "frames 2");
            Assert.StartsWith("MainMenuScene\n", Screen());
            Assert.Equal(1f, Time.timeScale);

            // The meteorite in flight waits too.
            Round("Meteorites");
            // A meteorite in flight is aimed at the head. Twenty half-second frames of pause leave
            // the snake alive, and only after Resume does the meteorite land and kill.
            Assert.True(Until(() => Meteorite() != null));
            Meteorite().ToPosition = snake.transform.position;
            Run("key Escape");
            Frames(20, 0.5f);
            Assert.True(snake.IsAlive);
            Run("click Resume");
            Assert.True(Until(() => Meteorite() == null));
            Assert.False(snake.IsAlive);
        }

        [Fact]
        public void GameOverTakesANameIntoTheHighscoresAndTheAdPays()
        {
            // The name field starts from this saved default.
            SaveGame.Instance.Options.DefaultPlayerName = "Ann";
            Round("Classic");
            // Eating one pellet makes the entry size 4 with score 10; KillAtPoint at the head then
            // ends the round.
            Place(Cell(0, 1, -16), Pellets().Single());
            Turn(KeyCode.UpArrow);
            Ticks(1);
            GameManager.KillAtPoint(snake.transform.position);
            // A key right after the death does not open the name entry; after 60 more frames it
            // does, with the default name shown.
            Run("key Space");
            Assert.DoesNotContain("Enter your name", Screen());
            Run("frames 60", "key Space");
            Assert.Contains("Enter your name\n[Ann]\n", Screen());

            // A name of spaces only is refused: the bonus dialog does not come up.
            Run("type NameInputField  ", "click OK");
            Assert.DoesNotContain("Bonus", Screen());
            Run("type NameInputField Alice", "click OK");
            Assert.Contains("Bonus\nWatch an ad to earn 50 cubes?\n", Screen());
            // Yes to the ad adds 50 cubes to the 1 from the pellet, making 51, and the highscore
            // scene follows.
            Run("click Yes", "frames 2");
            Assert.StartsWith("HighscoreScene\n", Screen());
            // The row reads name, size, score and difficulty.
            Assert.Contains("Alice\n4\n10\nMedium\n", Screen());
            Assert.Equal(51, SaveGame.Instance.Money);
            // The accepted name becomes the new default.
            Assert.Equal("Alice", SaveGame.Instance.Options.DefaultPlayerName);
        }

        [Fact]
        public void CancelledNameEntersNothingAndTheDeclinedAdPaysNothing()
        {
            Round("Classic");
            // Dying before any move shows the Time to die early achievement notice.
            GameManager.KillAtPoint(snake.transform.position);
            Assert.Contains("Time to die early\n", Screen());
            // Cancel drops the typed name and No declines the ad: no row and no money, yet the
            // achievement still counts.
            Run("frames 60", "key Space", "type NameInputField Bob", "click Cancel", "click No", "frames 2");
            Assert.StartsWith("HighscoreScene\n", Screen());
            Assert.DoesNotContain("Bob", Screen());
            Assert.Empty(Highscore.Entries.Highscore);
            Assert.Equal(0, SaveGame.Instance.Money);
            Assert.True(AchievementsManager.IsAchieved(Resources.Load<AchievementObjectScript>("Achievements/TimeToDieEarly")));
        }

        [Fact]
        public void TutorialRunsItsStepsInOrderAndRestoresTheOptions()
        {
            // Hard is saved, so both the tutorial's switch to Easy and the later restore can be
            // seen.
            SaveGame.Instance.Options.Difficulty = EDifficulty.Hard;
            Program.Start();
            GameManager.StartTutorial();
            Frames(2);
            Frames(3, 1f);
            Assert.Contains("Welcome to Cubed Snake!", Screen());
            Assert.Equal(EDifficulty.Easy, SaveGame.Instance.Options.Difficulty);
            // Time.timeScale is 0 while the first step's text is shown.
            Assert.Equal(0f, Time.timeScale);

            // Left before the asked-for Up does not advance the steps.
            Run("key Left");
            Assert.Contains("Press Up or swipe up to start moving.", Screen());
            Run("key Left");
            Assert.Contains("Press Up or swipe up to start moving.", Screen());
            Run("key Up");
            Assert.Contains("Press Left or swipe left to turn.", Screen());
            Run("key Left");
            Assert.Contains("Or use the D-pad: press its Down button.", Screen());
            // The D-pad button counts as this step's turn.
            Run("click DPadDown");
            Assert.Contains("Tap to finish.", Screen());
            Run("key Space", "frames 2");

            Assert.StartsWith("MainMenuScene\n", Screen());
            Assert.True(SaveGame.Instance.TutorialCompleted);
            // Finishing marks the tutorial completed and restores Hard with the D-pad off.
            Assert.Equal((EDifficulty.Hard, false), (SaveGame.Instance.Options.Difficulty, SaveGame.Instance.Options.VirtualDPadEnabled));
            Assert.True(AchievementsManager.IsAchieved(Resources.Load<AchievementObjectScript>("Achievements/TutorialCompleted")));
            // Once the tutorial is completed, the main menu no longer lists it.
            Assert.DoesNotContain("Tutorial\n", Screen());
        }

        [Fact]
        public void SwipeTurnsPastItsThresholdThenKeysAndTheDPadTurnInItsPlace()
        {
            Round("Classic");
            // A 30 px drag up is not yet past the threshold: no turn and no move.
            Run("touch Began 400 300", "touch Moved 400 330 0 30");
            Ticks(1);
            Assert.Equal(Cell(0, 0, -16), snake.transform.position);
            // Dragging on to 60 px and lifting turns up, one cell in one tick.
            Run("touch Moved 400 360 0 30", "touch Ended 400 360");
            Ticks(1);
            Assert.Equal(Cell(0, 1, -16), snake.transform.position);

            // The lifted finger's swipe turns no more: the key's turn stays.
            Turn(KeyCode.LeftArrow);
            // Left moves two cells to x -2: the lifted swipe does not turn the snake back up.
            Ticks(2);
            Assert.Equal(Cell(-2, 1, -16), snake.transform.position);

            // The D-pad after a swipe, as the tutorial asks for both: a swipe no longer turns.
            SaveGame.Instance.Options.VirtualDPadEnabled = true;
            // One frame brings up the D-pad buttons.
            Run("frames 1");
            Assert.Contains("Up\nDown\nLeft\nRight\n", Screen());
            // A 100 px swipe down now leaves the snake going left, to x -3.
            Run("touch Began 400 300", "touch Moved 400 200 0 -100", "touch Ended 400 200");
            Ticks(1);
            Assert.Equal(Cell(-3, 1, -16), snake.transform.position);
            // The D-pad's Down turns it, to y 0.
            Run("click DPadDown");
            Ticks(1);
            Assert.Equal(Cell(-3, 0, -16), snake.transform.position);
        }
    }
}
