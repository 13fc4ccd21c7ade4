/*
 * Shows one shop item and lets the player buy it. Fill writes the item's title, with a translated
 * type suffix when a translation exists at the type's index, then its description, price text and
 * icon, and tints the panel's own Image by whether the inventory already holds the item.
 * ValueChanged reports the toggle to the shop menu manager, which tracks the current selection.
 * Buy charges the wallet the item price and, only if payment succeeds, adds the item to the
 * inventory, saves the game and switches the tint to the bought color.
 */
using UnityEngine;
using UnityEngine.UI;

using CubedSnake.Objects;
using CubedSnake.Managers;

namespace CubedSnake.Controllers
{
    public class ShopItemPanelControllerScript : MonoBehaviour
    {
        [SerializeField]
        private Text titleText;
        [SerializeField]
        private Text descriptionText;
        [SerializeField]
        private Text priceText;
        [SerializeField]
        private Image iconImage;
        [SerializeField]
        private Toggle toggle;
        [SerializeField]
        private Color boughtColor;
        [SerializeField]
        private Color availableColor;
        [SerializeField]
        private TranslationObjectScript[] typeTranslations;

        /// <summary>
        /// The panel's own Image, looked up on the first Fill and reused by Buy; it stays null
        /// until Fill runs.
        /// </summary>
        private Image image;
        private InventoryItemObjectScript inventoryItem;

        public InventoryItemObjectScript InventoryItem
        {
            get
            {
                return inventoryItem;
            }
        }

        /// <summary>
        /// Reads as false and ignores writes when no toggle is assigned.
        /// </summary>
        public bool IsOn
        {
            get
            {
                return toggle != null ? toggle.isOn : false;
            }
            set
            {
                if (toggle != null)
                {
                    toggle.isOn = value;
                }
            }
        }
        public void Fill(InventoryItemObjectScript inventoryItem)
        {
            if (titleText != null)
            {
                string type = string.Empty;
                if (typeTranslations != null)
                {
                    // The item type's enum value is the index into typeTranslations, so the array
                    // order must follow the enum order.
                    int typeIndex = (int)inventoryItem.Type;
                    if (typeTranslations.Length > typeIndex)
                    {
                        TranslationObjectScript typeTranslation = typeTranslations[typeIndex];
                        if (typeTranslation != null)
                        {
                            type = " (" + typeTranslation + ")";
                        }
                    }
                }
                titleText.text = inventoryItem.Title + type;
            }
            if (descriptionText != null)
            {
                descriptionText.text = inventoryItem.Description;
            }
            if (priceText != null)
            {
                priceText.text = inventoryItem.PriceText;
            }
            if (iconImage != null)
            {
                iconImage.sprite = inventoryItem.Icon;
            }

            if (image == null)
            {
                image = GetComponent<Image>();
            }
            if (image != null)
            {
                // A quantity of zero gives availableColor; a quantity of one or more gives
                // boughtColor.
                image.color = Inventory.GetQuantity(inventoryItem) <= 0 ? availableColor : boughtColor;
            }

            this.inventoryItem = inventoryItem;
        }

        public void ValueChanged(bool value)
        {
            if (ShopMenuManagerScript.Instance != null && (value || ShopMenuManagerScript.Instance.CurrentSelection == this))
            {
                // Turning an entry off clears the manager's selection only while that entry is
                // current, so a late off-event of the previous entry keeps the new selection.
                ShopMenuManagerScript.Instance.CurrentSelection = value ? this : null;
            }
        }

        /// <summary>
        /// Returns false and changes nothing when no item has been filled or Wallet.Pay refuses the
        /// price.
        /// </summary>
        public bool Buy()
        {
            bool bought = false;

            if (inventoryItem != null)
            {
                if (Wallet.Pay(inventoryItem.Price))
                {
                    // Adding and saving follow a successful payment only, so a refused payment
                    // leaves the inventory and the saved game untouched.
                    Inventory.AddItem(inventoryItem);

                    SaveGame.Save();

                    // image is null if Fill has never run, and then the tint is left as it is.
                    if (image != null)
                    {
                        image.color = boughtColor;
                    }

                    bought = true;
                }
            }

            return bought;
        }
    }
}
