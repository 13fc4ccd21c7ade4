/*
 * Static pass-through to the menu flag of the GameMenuManagerScript instance: it reads false and
 * drops writes when no instance exists.
 */
using CubedSnake.Managers;

using UnityEngine;

namespace CubedSnake {
	public static class GameMenu {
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
