/*
 * Lists every inventory item as a panel in a scroll view and keeps the panel toggles in step with
 * the inventory's selection state. Start builds the panels and the item-to-panel lookup.
 * SetSelection passes a toggle change to Inventory.SelectItem, copies the resulting selected flags
 * back to all panels and, for stage items, reapplies the stage material. isSelectionSetable blocks
 * re-entry while panels are being built or updated.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

using CubedSnake;
using CubedSnake.Data;
using CubedSnake.Objects;
using CubedSnake.Controllers;

namespace CubedSnake
{
    namespace Managers
    {
        public class InventoryMenuManagerScript : ScrollViewContentManagerScript
        {
            [SerializeField]
            private GameObject inventoryItemPanelAsset = null;
            [SerializeField]
            private GameObject noItemsAvailableTextAsset = null;
            [SerializeField]
            private Material defaultStageMaterial = null;

            /// <summary>
            /// False while Start fills the panels or SetSelection updates toggles; any SetSelection
            /// call arriving during that time is dropped, so setting IsOn from here cannot start a
            /// nested selection.
            /// </summary>
            private bool isSelectionSetable = true;

            /// <summary>
            /// Maps each listed item to its panel so selection changes reach the right toggle;
            /// items whose panel could not be added are absent.
            /// </summary>
            private Dictionary<InventoryItemObjectScript, InventoryItemPanelController> lookup = new Dictionary<InventoryItemObjectScript, InventoryItemPanelController>();


            public static InventoryMenuManagerScript Instance { get; private set; }

            public void SetSelection(InventoryItemPanelController inventoryItemPanel, bool selected)
            {
                if (isSelectionSetable)
                {
                    isSelectionSetable = false;

                    Inventory.SelectItem(inventoryItemPanel.InventoryItem, selected);

                    // Every panel is refreshed from Inventory.Items, not only the one clicked, so
                    // any selection that Inventory.SelectItem changed elsewhere is shown as well.
                    foreach (KeyValuePair<InventoryItemObjectScript, InventoryItemDataState> item in Inventory.Items)
                    {
                        if (lookup.ContainsKey(item.Key))
                        {
                            lookup[item.Key].IsOn = item.Value.selected;
                        }
                    }

                    switch (inventoryItemPanel.InventoryItem.Type)
                    {
                        case EInventoryItemType.StageSkin:
                        case EInventoryItemType.StageColorModifier:
                            // The stage is looked up by name; if no such object is found, nothing
                            // is repainted.
                            GameObject gameObjectInstance = GameObject.Find("StageObject");

                            if (gameObjectInstance != null)
                            {
                                Renderer gameObjectInstanceRenderer = gameObjectInstance.GetComponent<Renderer>();
                                if (gameObjectInstanceRenderer != null)
                                {
                                    // defaultStageMaterial is passed to GetSkinMaterial along with
                                    // the stage skin type, and UpdateGIMaterials refreshes global
                                    // illumination for the newly assigned material.
                                    gameObjectInstanceRenderer.material = Inventory.GetSkinMaterial(ESkinType.Stage, defaultStageMaterial);
                                    gameObjectInstanceRenderer.UpdateGIMaterials();
                                }
                            }
                            break;
                    }

                    isSelectionSetable = true;
                }
            }

            void OnEnable()
            {
                if (Instance == null)
                {
                    Instance = this;
                }
            }
            void OnDisable()
            {
                if (Instance == this)
                {
                    Instance = null;
                }
            }
            void Start()
            {
                if (inventoryItemPanelAsset != null)
                {
                    isSelectionSetable = false;

                    foreach (KeyValuePair<InventoryItemObjectScript, InventoryItemDataState> item in Inventory.Items)
                    {
                        GameObject gameObjectInstance = Instantiate(inventoryItemPanelAsset);

                        // Only copies for which Add yields a controller are filled and recorded in
                        // the lookup.
                        if (Add(gameObjectInstance, out InventoryItemPanelController inventoryItemPanelController))
                        {
                            inventoryItemPanelController.Fill(item.Key, item.Value.quantity, item.Value.selected, this);
                            lookup.Add(item.Key, inventoryItemPanelController);
                        }
                    }

                    isSelectionSetable = true;

                    // When no panel was added, a placeholder text is added instead; Resize then
                    // fits the content to whatever was added.
                    if (count == 0U && noItemsAvailableTextAsset != null)
                    {
                        GameObject gameObjectInstance = Instantiate(noItemsAvailableTextAsset);

                        Add(gameObjectInstance);
                    }

                    Resize();
                }
            }
        }
    }
}
