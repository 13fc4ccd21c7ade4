/*
 * Fills a scroll list with one panel per inventory item under Resources, keeps at most one panel
 * selected, buys that item on request and shows the saved money. Start builds the panels through
 * the base class's Add and then calls Resize. CurrentSelection syncs the panels' IsOn flags and
 * the select buttons. BuySelected hands off to the panel's Buy and then refreshes the money text.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

using CubedSnake.Controllers;
using CubedSnake.Objects;

namespace CubedSnake.Managers
{
    /// <summary>
    /// Lists every inventory item for sale, buys the selected one and shows the money left.
    /// </summary>
    public class ShopMenuManagerScript : ScrollViewContentManagerScript
    {
        [SerializeField]
        private GameObject shopItemPanelAsset;
        [SerializeField]
        private GameObject[] selectButtons;
        [SerializeField]
        private Text moneyText;

        private ShopItemPanelControllerScript currentSelection;
        /// <summary>
        /// Every panel built in Start; CurrentSelection switches off all but the chosen one.
        /// </summary>
        private List<ShopItemPanelControllerScript> selections = new List<ShopItemPanelControllerScript>();
        private bool isCurrentSelectionSetable = true;

        public static ShopMenuManagerScript Instance { get; private set; }

        public ShopItemPanelControllerScript CurrentSelection
        {
            get { return currentSelection; }
            set
            {
                // Setting IsOn on the panels calls back into this setter; the flag drops those
                // nested calls.
                if (currentSelection != value && isCurrentSelectionSetable)
                {
                    isCurrentSelectionSetable = false;

                    // Setting null turns every panel off and hides the select buttons.
                    foreach (ShopItemPanelControllerScript selection in selections)
                    {
                        selection.IsOn = selection == value;
                    }

                    currentSelection = value;

                    if (selectButtons != null)
                    {
                        foreach (GameObject button in selectButtons)
                        {
                            button.SetActive(currentSelection != null);
                        }
                    }

                    isCurrentSelectionSetable = true;
                }
            }
        }

        public void BuySelected()
        {
            if (currentSelection != null)
            {
                // The analytics event is sent before Buy, whatever Buy then does.
                Utils.AnalyticsEvent("buyItem");

                currentSelection.Buy();

                // The money text is refreshed after every attempt, since Buy may have changed
                // SaveGame's money.
                UpdateMoney();
            }
        }

        private void UpdateMoney()
        {
            if (moneyText != null)
            {
                // E.g. money of 250 shows as "250 C".
                moneyText.text = SaveGame.Instance.Money + " C";
            }
        }

        private void OnEnable()
        {
            if (Instance == null)
            {
                Instance = this;
            }
        }

        private void OnDisable()
        {
            if (Instance == this)
            {
                Instance = null;
            }
        }

        private void Start()
        {
            // Loads every InventoryItemObjectScript asset under a Resources folder named
            // InventoryItems.
            InventoryItemObjectScript[] inventoryItems = Resources.LoadAll<InventoryItemObjectScript>("InventoryItems");

            if (inventoryItems != null && shopItemPanelAsset != null)
            {
                // Array.Sort uses the items' own comparison, so panel order follows it rather than
                // load order.
                Array.Sort(inventoryItems);

                foreach (InventoryItemObjectScript inventoryItem in inventoryItems)
                {
                    GameObject panel = Instantiate(shopItemPanelAsset);

                    // A panel the base class's Add rejects is neither filled nor added to
                    // selections.
                    if (Add(panel, out ShopItemPanelControllerScript panelController))
                    {
                        panelController.Fill(inventoryItem);

                        selections.Add(panelController);
                    }
                }

                Resize();
            }

            // Runs even when no panels were built, so the money is always shown.
            UpdateMoney();
        }
    }
}
