/*
 * Removes one property from the selected item for a price set by the item's tier. The Ore cost and
 * the enabled state are refreshed on enable and on the SelectedEquipmentItem and ModifiedItem
 * events. A click checks the item and the price again, charges, lets the item manager remove the
 * property, and refreshes both views.
 */
using UnityEngine;
using UnityEngine.UI;
using System.Collections.Generic;

public class RemovePropertyFromItemButton : MonoBehaviour {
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
        // Acts only when an item is selected, it has an affix, and the player can afford level
        // itemTier - 1. For example, a tier 4 item uses level 3.
        if (slot.itemData != null && slot.itemData.affixList.Count > 0 && ApplicationManager.instance.gameManager.resourceManager.CanAfford(priceData, slot.itemData.itemTier - 1)) {
            // Payment comes first, then the item manager decides which property goes.
            priceData.ChargePrice(slot.itemData.itemTier - 1);
            ApplicationManager.instance.gameManager.itemManager.RemovePropertyFromItem(slot.itemData);
            slot.Refresh();
            display.Refresh();
        }
    }

    void UpdatePrice() {
        // The affix list is not checked, so an affix-less item can still show an enabled button
        // whose click is ignored.
        if (slot.itemData != null) {
            Dictionary<ResourceType, int> priceDictionary = priceData.GetPrices(slot.itemData.itemTier - 1);
            // Only Ore is displayed. A price without an Ore entry makes the dictionary lookup
            // throw.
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
