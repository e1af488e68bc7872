/*
 * Removes all properties from the selected item for a tier-based price. The Ore cost and the
 * interactable state are refreshed on enable and on the SelectedEquipmentItem and ModifiedItem
 * events. A click checks everything again, charges, has the item manager strip the properties, and
 * refreshes the slot and detail displays.
 */
using UnityEngine;
using UnityEngine.UI;
using System.Collections.Generic;

public class RemoveAllPropertiesFromItemButton : MonoBehaviour {
    Button btn;
    public ItemSlotDisplay slot;
    public ItemDisplay display;

    public PriceData priceData;

    public ResourceValue resourceDisplay;

    void Awake() {
        btn = GetComponent<Button>();
        btn.onClick.AddListener(Clicked);

        ApplicationManager.instance.listenerManager.StartListening(ListenerName.SelectedEquipmentItem, UpdatePrice);
        ApplicationManager.instance.listenerManager.StartListening(ListenerName.ModifiedItem, UpdatePrice);
    }

    void OnEnable() {
        UpdatePrice();
    }

    void Clicked() {
        // A click acts only when an item is selected, it has at least one affix, and the price at
        // level itemTier - 1 is affordable. For example, a tier 2 item is priced at level 1.
        if (slot.itemData != null && slot.itemData.affixList.Count > 0 && ApplicationManager.instance.gameManager.resourceManager.CanAfford(priceData, slot.itemData.itemTier - 1)) {
            // The price is charged before the properties are removed.
            priceData.ChargePrice(slot.itemData.itemTier - 1);
            ApplicationManager.instance.gameManager.itemManager.RemoveAllPropertiesFromItem(slot.itemData);
            slot.Refresh();
            display.Refresh();
        }
    }

    void UpdatePrice() {
        // The affix count is not checked here, so the button can be interactable for an item with
        // no affixes, and a click on it does nothing.
        if (slot.itemData != null) {
            Dictionary<ResourceType, int> priceDictionary = priceData.GetPrices(slot.itemData.itemTier - 1);
            // Only the Ore cost is displayed. The indexer throws if the price has no Ore entry.
            resourceDisplay.SetResource(ResourceType.Ore, priceDictionary[ResourceType.Ore]);

            if (ApplicationManager.instance.gameManager.resourceManager.CanAfford(priceData, slot.itemData.itemTier - 1)) {
                btn.interactable = true;
            }
            else {
                btn.interactable = false;
            }
        }
        else {
            btn.interactable = false;
        }
    }
}
