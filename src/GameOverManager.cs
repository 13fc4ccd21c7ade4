/*
 * Static pass-through for the game-over state held by the GameOverManagerScript instance: the
 * snake controller plus the game-over, perfect, win and input-showing flags. Nothing is cached
 * here, so each read goes to the current instance. With no instance, getters return null or false
 * and setters are dropped.
 */
using CubedSnake.Controllers;
using CubedSnake.Managers;

using UnityEngine;

namespace CubedSnake {
	public static class GameOverManager {
		#region Properties

		public static SnakeControllerScript SnakeController {
			get {
				return GameOverManagerScript.Instance != null ? GameOverManagerScript.Instance.SnakeController : null;
			}
			set {
				if(GameOverManagerScript.Instance != null) {
					GameOverManagerScript.Instance.SnakeController = value;
				}
			}
		}

		/// <summary>
		/// A value set while no instance exists is lost, not applied once the instance appears, so
		/// set flags after the game-over scene script is loaded.
		/// </summary>
		public static bool IsGameOver {
			get {
				return GameOverManagerScript.Instance != null ? GameOverManagerScript.Instance.IsGameOver : false;
			}
			set {
				if(GameOverManagerScript.Instance != null) {
					GameOverManagerScript.Instance.IsGameOver = value;
				}
			}
		}

		public static bool IsPerfect {
			get {
				return GameOverManagerScript.Instance != null ? GameOverManagerScript.Instance.IsPerfect : false;
			}
			set {
				if(GameOverManagerScript.Instance != null) {
					GameOverManagerScript.Instance.IsPerfect = value;
				}
			}
		}

		public static bool IsWin {
			get {
				return GameOverManagerScript.Instance != null ? GameOverManagerScript.Instance.IsWin : false;
			}
			set {
				if(GameOverManagerScript.Instance != null) {
					GameOverManagerScript.Instance.IsWin = value;
				}
			}
		}

		public static bool IsShowingInput {
			get {
				return GameOverManagerScript.Instance != null ? GameOverManagerScript.Instance.IsShowingInput : false;
			}
			set {
				if(GameOverManagerScript.Instance != null) {
					GameOverManagerScript.Instance.IsShowingInput = value;
				}
			}
		}

		#endregion
	}
}
