/*
 * Randomizes the selected item's properties for a price that depends on its tier. The displayed
 * Ore cost and the interactable state are refreshed on enable and whenever an equipment item is
 * selected or modified. A click checks the slot and the price again, charges, randomizes, and
 * refreshes both displays.
 */
using UnityEngine;
using UnityEngine.UI;
using System.Collections.Generic;

public class RandomizeItemButton : MonoBehaviour {
	Button btn;
	public ItemSlotDisplay slot;
    public ItemDisplay display;

    public PriceData priceData;

    public ResourceValue resourceDisplay;

	void Awake () {
		btn = GetComponent<Button>();
		btn.onClick.AddListener(Clicked);

		ApplicationManager.instance.listenerManager.StartListening(ListenerName.SelectedEquipmentItem, UpdatePrice);
		ApplicationManager.instance.listenerManager.StartListening(ListenerName.ModifiedItem, UpdatePrice);
	}

	void OnEnable() {
		UpdatePrice();
	}

	void Clicked() {
		// The price level is itemTier - 1, so a tier 1 item uses level 0 and a tier 3 item uses
		// level 2.
		if (slot.itemData != null && ApplicationManager.instance.gameManager.resourceManager.CanAfford(priceData, slot.itemData.itemTier - 1)) {
            // Payment is taken before the item changes.
            priceData.ChargePrice(slot.itemData.itemTier - 1);
			ApplicationManager.instance.gameManager.itemManager.RandomizeItem(slot.itemData);
			slot.Refresh();
            display.Refresh();
		}
	}

	void UpdatePrice() {
		if (slot.itemData != null) {
			Dictionary<ResourceType, int> priceDictionary = priceData.GetPrices(slot.itemData.itemTier - 1);
            // Only the Ore cost is shown. The dictionary indexer throws if priceData has no Ore
            // entry for this level.
            resourceDisplay.SetResource(ResourceType.Ore, priceDictionary[ResourceType.Ore]);

            if (ApplicationManager.instance.gameManager.resourceManager.CanAfford(priceData, slot.itemData.itemTier - 1)) {
				btn.interactable = true;
			} else {
				btn.interactable = false;
			}
		} else {
			btn.interactable = false;
		}
	}
}
