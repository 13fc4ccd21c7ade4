/*
 * Keeps the local highscore list in SaveGame behind a hash checked with SECRET, and routes online
 * lists and syncing to CubedSnakeMasterServer. Show stores the gamemode and online flag for
 * HighscoreScene to read before loading it.
 */
using CubedSnake.Data;

using System.Collections.Generic;

namespace CubedSnake {
	public static class Highscore {
		#region Constants

		/// <summary>
		/// The key is used for IsCorrect, RecalculateHash and the HighscoreListData constructor, so
		/// changing it makes every saved list fail the check and be cleared on the next read.
		/// </summary>
		public const string SECRET = "HIGHSCORE_SECRET_PLACEHOLDER";

		#endregion

		#region Properties

		public static EGamemode Gamemode {
			get; private set;
		}

		public static bool IsOnline {
			get; private set;
		}

		public static HighscoreListData Entries {
			get {
				// If the stored hash does not match, the list is wiped, rehashed and saved before
				// it is returned.
				if(!SaveGame.Instance.Highscore.IsCorrect(SECRET)) {
					SaveGame.Instance.Highscore.Clear();
					SaveGame.Instance.Highscore.RecalculateHash(SECRET);
					SaveGame.Save();
				}
				return SaveGame.Instance.Highscore;
			}
			set {
				// Assigning null is ignored and nothing is saved.
				if(value != null) {
					SaveGame.Instance.Highscore = value;
					SaveGame.Save();
				}
			}
		}

		#endregion

		#region Methods

		public static HighscoreListData GetHighscoreList(EGamemode gamemode, bool online) {
			return online ? CubedSnakeMasterServer.GetOnlineHighscore(gamemode, false) : Entries.Filter(gamemode);
		}

		public static void SyncOnlineHighscore() {
			CubedSnakeMasterServer.SyncOnlineHighscore();
		}

		public static void AddEntry(string name, uint size, long score, EGamemode gamemode, EDifficulty difficulty) {
			// Reading Entries runs the hash check first, so a list that fails is cleared before
			// the new entry is appended.
			List<HighscoreData> highscoreList = new List<HighscoreData>(Entries.Highscore);
			highscoreList.Add(new HighscoreData(name, size, score, gamemode, difficulty));
			// The list is rebuilt with a fresh hash and stored through the Entries setter, which
			// saves it.
			Entries = new HighscoreListData(highscoreList.ToArray(), SECRET);
			highscoreList.Clear();


			Utils.AnalyticsEvent(
				"addHighscoreEntry",
				new Dictionary<string, object> {
					{ "name", name },
					{ "size", size },
					{ "score", score },
					{ "difficulty", difficulty },
					{ "gamemode", gamemode }
				}
			);
			SaveGame.Save();
			SyncOnlineHighscore();
		}

		public static void Clear() {
			// This also goes through the Entries setter, so the empty list is saved at once.
			Entries = new HighscoreListData();
		}

		public static void Show(EGamemode gamemode, bool isOnline) {
			Highscore.Gamemode = gamemode;
			Highscore.IsOnline = isOnline;
			LoadingSceneManager.LoadScene("HighscoreScene");
		}

		#endregion
	}
}
