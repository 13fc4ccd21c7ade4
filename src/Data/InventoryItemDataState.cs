/*
 * Stores how many of an inventory item are held and whether it is selected.
 */
using System;

namespace CubedSnake.Data
{
  [Serializable]
  public class InventoryItemDataState
  {
    public uint quantity;
    public bool selected;

    public InventoryItemDataState(uint quantity, bool selected)
    {
      this.quantity = quantity;
      this.selected = selected;
    }
  }
}
