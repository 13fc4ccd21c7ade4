/*
 * Static pass-through to the menu flag on GameMenuManagerScript's instance: false when absent, and
 * writes are ignored without an instance.
 */
using CubedSnake.Managers;

using UnityEngine;

namespace CubedSnake {
	public static class GameMenuManager {
		#region Properties

		public static bool IsInMenu {
			get {
				return GameMenuManagerScript.Instance != null ? GameMenuManagerScript.Instance.IsInMenu : false;
			}
			set {
				if(GameMenuManagerScript.Instance != null) {
					GameMenuManagerScript.Instance.IsInMenu = value;
				}
			}
		}

		#endregion
	}
}
