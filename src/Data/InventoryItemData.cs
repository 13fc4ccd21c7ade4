using System;

namespace CubedSnake.Data
{
  /// <summary>
  /// Saved state of one owned item, named by its asset name in Resources "InventoryItems".
  /// </summary>
  [Serializable]
  public class InventoryItemData
  {
    public string name;
    public uint quantity;
    public bool selected;

    public InventoryItemData(string name, uint quantity, bool selected)
    {
      this.name = name;
      this.quantity = quantity;
      this.selected = selected;
    }
  }
}
