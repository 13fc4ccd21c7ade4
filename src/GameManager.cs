/*
 * Static facade that keeps the chosen gamemode, difficulty and tutorial flag in static fields
 * across scene loads, and forwards in-match queries and commands to the current GameManagerScript
 * instance. Start, StartTutorial and StartOnline store a selection and then load a scene; Restart
 * and ShowHighscore reuse that stored selection and do nothing before one exists. When no instance
 * exists, its properties fall back to defaults (paused, zero, false or null) and its commands are
 * dropped.
 */
using CubedSnake.Managers;
using CubedSnake.Objects;

using UnityEngine;
using UnityEngine.Networking;

namespace CubedSnake {
	public static class GameManager {
		#region Properties

		public static GamemodeObjectScript Gamemode {
			get {
				return gamemode;
			}
		}

		public static EDifficulty Difficulty {
			get {
				return difficulty;
			}
		}

		public static bool IsTutorial {
			get {
				return isTutorial;
			}
		}

		public static uint CountdownTicks {
			get {
				return GameManagerScript.Instance != null ? GameManagerScript.Instance.CountdownTicks : 0;
			}
		}

		public static bool IsPaused {
			get {
				// With no instance the game reads as paused, so callers stop acting when the scene
				// script is absent.
				return GameManagerScript.Instance != null ? GameManagerScript.Instance.IsPaused : true;
			}
			set {
				// The command is sent only on an actual change, so setting the current value sends
				// nothing.
				if(GameManagerScript.Instance != null && GameManagerScript.Instance.IsPaused != value) {
					GameManagerScript.Instance.CmdSetPause(value);
				}
			}
		}

		public static GameObject LabelPanel {
			get {
				return GameManagerScript.Instance != null ? GameManagerScript.Instance.LabelPanel : null;
			}
		}

		public static bool MultiColorIsGreen {
			get {
				return GameManagerScript.Instance != null ? GameManagerScript.Instance.MultiColorIsGreen : false;
			}
		}

		public static float MultiColorTime {
			get {
				return GameManagerScript.Instance != null ? GameManagerScript.Instance.MultiColorTime : 0;
			}
		}

		public static float ElapsedMultiColorTime {
			get {
				return GameManagerScript.Instance != null ? GameManagerScript.Instance.ElapsedMultiColorTime : 0;
			}
		}

		public static GamemodeObjectScript TutorialGamemode {
			get {
				// The loaded asset is cached; if the load returns null, it is retried on the next
				// access.
				if(tutorialGamemode == null) {
					tutorialGamemode = Resources.Load<GamemodeObjectScript>("Gamemodes/ClassicGamemode");
				}
				return tutorialGamemode;
			}
		}

		#endregion

		#region Methods

		public static void Start(GamemodeObjectScript gamemode, EDifficulty difficulty) {
			GameManager.gamemode = gamemode;
			GameManager.difficulty = difficulty;
			isTutorial = false;

			Utils.AnalyticsEvent("start" + gamemode.Gamemode.ToString() + "Game");

			LoadingSceneManager.LoadScene("GameScene");
		}

		public static void StartTutorial() {
			// The tutorial does not start at all if the classic gamemode asset cannot be loaded.
			if(TutorialGamemode != null) {
				gamemode = TutorialGamemode;
				difficulty = EDifficulty.Medium;
				isTutorial = true;

				Utils.AnalyticsEvent("startTutorial");

				LoadingSceneManager.LoadScene("GameScene");
			}
		}

		/// <summary>
		/// A client of an online match: the online gamemode is stored before MultiplayerGameScene
		/// loads, so that its network manager starts the client role.
		/// </summary>
		public static void StartOnline(GamemodeObjectScript gamemode) {
			// Difficulty is left unchanged, so it keeps whatever the last Start or StartTutorial
			// set.
			GameManager.gamemode = gamemode;
			isTutorial = false;

			LoadingSceneManager.LoadScene("MultiplayerGameScene");
		}

		public static void Restart() {
			// Restart reloads GameScene with the stored gamemode, difficulty and tutorial flag, so
			// a tutorial restarts as a tutorial.
			if(gamemode != null) {

				Utils.AnalyticsEvent("restart" + gamemode.Gamemode.ToString() + "Game");

				LoadingSceneManager.LoadScene("GameScene");
			}
		}

		public static void ShowHighscore() {
			if(gamemode != null) {
				Highscore.Show(gamemode.Gamemode, gamemode.IsOnline);
			}
		}

		public static void RegisterPlayer(
			NetworkInstanceId netID, bool isPlayer, bool isLocalPlayer, bool isServer,
			string snakeSkinInventoryItemName,
			string stageSkinInventoryItemName,
			string snakeColorModifierInventoryItemName,
			string stageColorModifierInventoryItemName,
			string deathAnimationInventoryItemName) {

			if(GameManagerScript.Instance != null) {
				// A local player sends its chosen inventory item names to the server as a command.
				// A non-player object on the server is registered directly with no items. Any
				// other combination is ignored.
				if(isPlayer && isLocalPlayer) {
					GameManagerScript.Instance.CmdRegisterPlayer(
						netID,
						snakeSkinInventoryItemName,
						stageSkinInventoryItemName,
						snakeColorModifierInventoryItemName,
						stageColorModifierInventoryItemName,
						deathAnimationInventoryItemName
					);
				}
				else if(!isPlayer && isServer) {
					GameManagerScript.Instance.ServerRegisterPlayer(netID, null, null, null, null, null);
				}
			}
		}

		public static bool KillAtPoint(Vector3 position) {
			// Stays false when no GameManagerScript instance exists, so no kill is reported.
			bool output = false;

			if(GameManagerScript.Instance != null) {
				output = GameManagerScript.Instance.KillAtPoint(position);
			}

			return output;
		}

		public static void SpawnPelletAtPosition(Vector3 position) {

			if(GameManagerScript.Instance != null) {
				GameManagerScript.Instance.SpawnPelletAtPosition(position);
			}
		}

		#endregion

		#region Variables

		private static GamemodeObjectScript gamemode;
		/// <summary>
		/// Medium is used until a selection is made, and it is the value StartOnline leaves in
		/// place on a first online game.
		/// </summary>
		private static EDifficulty difficulty = EDifficulty.Medium;
		private static bool isTutorial = false;
		private static GamemodeObjectScript tutorialGamemode;

		#endregion
	}
}
