/*
 * Records one highscore entry: player name, size, score, game mode and difficulty, as public
 * serializable fields set through the constructor.
 */
using System;

namespace CubedSnake.Data
{
  [Serializable]
  public class HighscoreData
  {
    public string name;
    public uint size;
    public long score;
    public EGamemode gamemode;
    public EDifficulty difficulty;

    public HighscoreData(string name, uint size, long score, EGamemode gamemode, EDifficulty difficulty)
    {
      this.name = name;
      this.size = size;
      this.score = score;
      this.gamemode = gamemode;
      this.difficulty = difficulty;
    }
  }
}
