namespace CubedSnake {
    /// <summary>
    /// The player's cubes, kept in SaveGame.Money and saved after each change.
    /// </summary>
    public static class Wallet {
        public static void Earn(ulong amount) {
            SaveGame.Instance.Money += (long)amount;
            SaveGame.Save();
        }

        /// <summary>
        /// Gives false and leaves the money unchanged when it does not reach the amount.
        /// </summary>
        public static bool Pay(ulong amount) {
            bool paid = false;

            if (SaveGame.Instance.Money >= 0 && (ulong)SaveGame.Instance.Money >= amount) {
                SaveGame.Instance.Money -= (long)amount;
                SaveGame.Save();

                paid = true;
            }

            return paid;
        }
    }
}
