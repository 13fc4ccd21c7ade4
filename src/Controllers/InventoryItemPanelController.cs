using UnityEngine;
using UnityEngine.UI;


using CubedSnake.Objects;
using CubedSnake.Managers;

namespace CubedSnake.Controllers
{
    /// <summary>
    /// Represents an inventory item panel object on the user interface.
    /// </summary>
    public class InventoryItemPanelController : MonoBehaviour
    {
        /// <summary>
        /// The <see cref="Text"/> component used to display the <see cref="InventoryItemObjectScript.Title"/> value.
        /// </summary>
        [SerializeField]
        private Text titleText;
        /// <summary>
        /// The <see cref="Text"/> component used to display the <see cref="InventoryItemObjectScript.Description"/> value.
        /// </summary>
        [SerializeField]
        private Text descriptionText;
        /// <summary>
        /// The <see cref="Text"/> component used to display the <see cref="InventoryItemObjectScript"/>'s quantity value.
        /// </summary>
        [SerializeField]
        private Text quantityText;
        /// <summary>
        /// The <see cref="Image"/> component used to display the <see cref="InventoryItemObjectScript.Icon"/> value.
        /// </summary>
        [SerializeField]
        private Image iconImage;
        /// <summary>
        /// The <see cref="Toggle"/> component used to detect the selection by the user in case of multiple selections.
        /// </summary>
        [SerializeField]
        private Toggle toggle;

        /// <summary>
        /// The <see cref="InventoryItemObjectScript"/> object used for filling the inventory menu panel.
        /// </summary>
        private InventoryItemObjectScript inventoryItem;
        /// <summary>
        /// The quantity of the <see cref="InventoryItemObjectScript"/> object used for filling the inventory menu panel.
        /// </summary>
        private uint quantity;

        /// <summary>
        /// The <see cref="InventoryMenuManagerScript"/> parent object handling multiple selections.
        /// </summary>
        private InventoryMenuManagerScript parent;

        /// <summary>
        /// Gets the <see cref="InventoryItemObjectScript"/> object used for filling the inventory menu panel.
        /// </summary>
        public InventoryItemObjectScript InventoryItem
        {
            get
            {
                return inventoryItem;
            }
        }

        /// <summary>
        /// Gets quantity of the <see cref="InventoryItemObjectScript"/> object used for filling the inventory menu panel.
        /// </summary>
        public uint Quantity
        {
            get
            {
                return quantity;
            }
        }

        /// <summary>
        /// Gets and sets a value indicating whether the panels is selected or not in case of multiple selections.
        /// </summary>
        public bool IsOn
        {
            get
            {
                // Without an assigned toggle the panel always reads as unselected, and the setter
                // is ignored.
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

        /// <summary>
        /// Fills the panel with an <see cref="InventoryItemObjectScript"/> and its quantity and a value indicating whether the panels is selected or not in case of multiple selections.
        /// </summary>
        /// <param name="inventoryItem">The <see cref="InventoryItemObjectScript"/> object used for filling the inventory menu panel.</param>
        /// <param name="quantity">The quantity of the <see cref="InventoryItemObjectScript"/> object used for filling the inventory menu panel.</param>
        /// <param name="selected">Indicates whether the newly filled panel should be selected or not in case of multiple selections.</param>
        public void Fill(InventoryItemObjectScript inventoryItem, uint quantity, bool selected, InventoryMenuManagerScript parent)
        {
            // Every display component is optional; unassigned ones are skipped, but the item and
            // quantity are still stored below.
            if (titleText != null)
            {
                titleText.text = inventoryItem.Title;
            }
            if (descriptionText != null)
            {
                descriptionText.text = inventoryItem.Description;
            }
            if (quantityText != null)
            {
                // The quantity is shown with an "x" prefix, e.g. 3 becomes "x3".
                quantityText.text = "x" + quantity;
            }
            if (iconImage != null)
            {
                iconImage.sprite = inventoryItem.Icon;
            }

            this.inventoryItem = inventoryItem;
            this.quantity = quantity;

            // The parent must be set before IsOn, so that a toggle change event raised by the
            // assignment below reaches the new parent.
            this.parent = parent;

            // Assigned last, once the item, quantity and parent are in place, so any resulting
            // selection change reports a fully filled panel.
            IsOn = selected;
        }

        /// <summary>
        /// Does respond to the change event of the <see cref="Toggle"/> element of this <see cref="InventoryItemPanelController"/> object.
        /// </summary>
        /// <param name="value">Indicates whether this <see cref="InventoryItemPanelController"/> object is selected or not.</param>
        public void ValueChanged(bool value)
        {
            // Before Fill has supplied a parent, toggle changes are not reported anywhere.
            if (parent != null)
            {
                parent.SetSelection(this, value);
            }
        }

        /// <summary>
        /// Sells the current <see cref="InventoryItemObjectScript"/> object of this <see cref="InventoryItemPanelController"/> panel object.
        /// </summary>
        /// <returns>Indicates whether the <see cref="InventoryItemObjectScript"/> of this <see cref="InventoryItemPanelController"/> panel object has been sold or not.</returns>
        public bool Sell()
        {
            bool sold = false;

            // Nothing is sold without an item or when the stored quantity is zero.
            if (inventoryItem != null && quantity > 0)
            {
                // Money is earned only if the inventory actually gave up the item.
                if (Inventory.RemoveItem(inventoryItem))
                {
                    // Selling returns half the price, e.g. a price of 100 earns 50.
                    Wallet.Earn(inventoryItem.Price / 2);

                    sold = true;
                }
            }

            return sold;
        }
    }
}
