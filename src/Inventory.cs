/*
 * Keeps the player's owned items as name, quantity and selection records in the saved game,
 * resolving each name to an item asset on demand. Every lookup walks SaveGame.Instance.Inventory
 * by name. Every change edits a record or replaces the array, then calls SaveGame.Save.
 * GetSkinMaterial builds a skin material from the selected items.
 */
using System.Collections.Generic;
using UnityEngine;

using CubedSnake.Data;
using CubedSnake.Objects;

namespace CubedSnake {
    /// <summary>
    /// The owned items, kept in SaveGame.Inventory by asset name and resolved from Resources
    /// "InventoryItems"; at most one item per item type is selected. Changes are saved at once.
    /// </summary>
    public static class Inventory {
        private const string ResourcesFolder = "InventoryItems/";

        /// <summary>
        /// Every owned item that resolves to an asset, in the order of the save.
        /// </summary>
        public static IDictionary<InventoryItemObjectScript, InventoryItemDataState> Items {
            get {
                Dictionary<InventoryItemObjectScript, InventoryItemDataState> result = new Dictionary<InventoryItemObjectScript, InventoryItemDataState>();

                // Records whose name doesn't resolve to an asset are left out; when two records
                // resolve to the same asset, only the first one's quantity and selection are kept.
                foreach (InventoryItemData data in SaveGame.Instance.Inventory) {
                    InventoryItemObjectScript item = GetItem(data);

                    if (item != null && !result.ContainsKey(item)) {
                        result.Add(item, new InventoryItemDataState(data.quantity, data.selected));
                    }
                }

                return result;
            }
        }

        private static InventoryItemObjectScript GetItem(InventoryItemData data) {
            // A null name gives null without loading anything.
            return data.name != null ? ResourcesCache.Load<InventoryItemObjectScript>(ResourcesFolder + data.name) : null;
        }

        private static InventoryItemData GetData(InventoryItemObjectScript item) {
            InventoryItemData result = null;

            // The first record with the asset's name wins; the result stays null when the item
            // isn't owned.
            foreach (InventoryItemData data in SaveGame.Instance.Inventory) {
                if (data.name == item.name) {
                    result = data;
                    break;
                }
            }

            return result;
        }

        public static void AddItem(InventoryItemObjectScript item) {
            InventoryItemData data = GetData(item);

            if (data != null) {
                data.quantity++;
            } else {
                // The saved inventory is an array, so adding copies it into a list and assigns a
                // new array back; a new item starts at quantity 1 and unselected.
                List<InventoryItemData> inventory = new List<InventoryItemData>(SaveGame.Instance.Inventory);
                inventory.Add(new InventoryItemData(item.name, 1U, false));
                SaveGame.Instance.Inventory = inventory.ToArray();
            }

            SaveGame.Save();
        }

        /// <summary>
        /// Takes one of the item; the last one leaves the inventory with its selection. False when
        /// none is owned.
        /// </summary>
        public static bool RemoveItem(InventoryItemObjectScript item) {
            bool removed = false;
            InventoryItemData data = GetData(item);

            if (data != null && data.quantity > 0U) {
                data.quantity--;

                // Going from 1 to 0 drops the record itself, and with it any selection;
                // List.Remove finds that record by reference.
                if (data.quantity == 0U) {
                    List<InventoryItemData> inventory = new List<InventoryItemData>(SaveGame.Instance.Inventory);
                    inventory.Remove(data);
                    SaveGame.Instance.Inventory = inventory.ToArray();
                }

                SaveGame.Save();

                removed = true;
            }

            return removed;
        }

        public static uint GetQuantity(InventoryItemObjectScript item) {
            InventoryItemData data = GetData(item);

            return data != null ? data.quantity : 0U;
        }

        /// <summary>
        /// Selecting an owned item deselects the other items of its type.
        /// </summary>
        public static void SelectItem(InventoryItemObjectScript item, bool selected) {
            InventoryItemData data = GetData(item);

            // An item that isn't owned is ignored, so it can't be selected before AddItem. Only
            // selecting clears the others; deselecting changes just this record. Records whose
            // asset can't be resolved keep their selection, since their type can't be compared.
            if (data != null) {
                if (selected) {
                    foreach (InventoryItemData other in SaveGame.Instance.Inventory) {
                        if (other != data && other.selected) {
                            InventoryItemObjectScript otherItem = GetItem(other);

                            if (otherItem != null && otherItem.Type == item.Type) {
                                other.selected = false;
                            }
                        }
                    }
                }

                data.selected = selected;

                SaveGame.Save();
            }
        }

        public static InventoryItemObjectScript GetSelectedItem(EInventoryItemType type) {
            InventoryItemObjectScript result = null;

            // Returns the first selected record of the type in save order, or null when none is
            // selected.
            foreach (InventoryItemData data in SaveGame.Instance.Inventory) {
                if (data.selected) {
                    InventoryItemObjectScript item = GetItem(data);

                    if (item != null && item.Type == type) {
                        result = item;
                        break;
                    }
                }
            }

            return result;
        }

        /// <summary>
        /// The selected skin's material (else the fallback) tinted by the selected colour modifier
        /// of that skin type; without either, the fallback itself.
        /// </summary>
        public static Material GetSkinMaterial(ESkinType skinType, Material fallback) {
            InventoryItemObjectScript skin = GetSelectedItem(skinType == ESkinType.Snake ? EInventoryItemType.SnakeSkin : EInventoryItemType.StageSkin);
            InventoryItemObjectScript colorModifier = GetSelectedItem(skinType == ESkinType.Snake ? EInventoryItemType.SnakeColorModifier : EInventoryItemType.StageColorModifier);
            Material result = (skin != null && skin.SkinMaterial != null) ? skin.SkinMaterial : fallback;

            // The material is copied before tinting so the shared skin or fallback asset keeps its
            // colour; each call therefore makes a new Material. With a modifier but no skin, for
            // example, the result is a tinted copy of the fallback.
            if (colorModifier != null && result != null) {
                result = new Material(result);
                result.color = colorModifier.MaterialColor;
            }

            return result;
        }
    }
}
