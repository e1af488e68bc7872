/*
 * Lets the player pay to add one more affix to the item in a slot, then refreshes the slot and
 * item views. The first three affixes cost ore and the fourth to sixth cost gems. Going past three
 * needs an item of quality 5 or more, and six affixes is the cap. The price level is item tier
 * times current affix count. The price display and interactable state are refreshed on enable and
 * when an equipment item is selected or modified.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

public class AddPropertyToItemButton : MonoBehaviour {
    private Button btn;
    public ItemSlotDisplay slot;
    public ItemDisplay display;
    public PriceData orePriceData;
    public PriceData gemPriceData;
    public ResourceValue resourceDisplay;

    private void Awake() {
        btn = GetComponent<Button>();
        btn.onClick.AddListener(Clicked);

        ApplicationManager.instance.listenerManager.StartListening(ListenerName.SelectedEquipmentItem, UpdatePrice);
        ApplicationManager.instance.listenerManager.StartListening(ListenerName.ModifiedItem, UpdatePrice);
    }

    private void OnEnable() {
        UpdatePrice();
    }

    private void Clicked() {
        if (slot.itemData != null) {
            // Items below quality 5 stop at three affixes.
            if (slot.itemData.Quality < 5 && slot.itemData.affixList.Count >= 3) {
                return;
            }


            if (slot.itemData.affixList.Count == 6) {
                return;
            }
            if (slot.itemData.affixList.Count < 3) {
                // The price is charged before the affix is added; if it can't be afforded, the
                // method returns and nothing changes.
                int priceLevel = GetOrePriceLevel();
                if (ApplicationManager.instance.gameManager.resourceManager.CanAfford(
                    orePriceData, priceLevel)) {
                    orePriceData.ChargePrice(priceLevel);
                }
                else {
                    return;
                }
            }
            else {
                int priceLevel = GetGemPriceLevel();
                if (ApplicationManager.instance.gameManager.resourceManager.CanAfford(
                    gemPriceData, priceLevel)) {
                    gemPriceData.ChargePrice(priceLevel);
                }
                else {
                    return;
                }
            }
            ApplicationManager.instance.gameManager.itemManager.AddPropertyToItem(slot.itemData);
            slot.Refresh();
            display.Refresh();
        }
    }

    private void UpdatePrice() {
        if (slot.itemData != null) {
            
            PriceData currentPriceData = orePriceData;
            int level;
            ResourceType type = ResourceType.Ore;

            Dictionary<ResourceType, int> prices;

            if (slot.itemData.affixList.Count == 6) {
                btn.interactable = false;
                return;
            }
            if (slot.itemData.affixList.Count < 3) {
                level = GetOrePriceLevel();
                prices = orePriceData.GetPrices(level);
                resourceDisplay.SetResource(type, prices[type]);
            }
            else {
                type = ResourceType.Gem;
                currentPriceData = gemPriceData;
                level = GetGemPriceLevel();
                prices = gemPriceData.GetPrices(level);

            }
            resourceDisplay.SetResource(type, prices[type]);

            // The price is set before this check, so a capped low-quality item still shows what
            // the next affix would cost while the button is disabled.
            if (slot.itemData.affixList.Count >= 3 && slot.itemData.Quality < 5) {
                btn.interactable = false;
                return;
            }
            
            if (ApplicationManager.instance.gameManager.resourceManager.CanAfford(
                currentPriceData, level)) {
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

    /// <summary>
    /// Tier 2 with 1 affix gives level 2; an item with no affixes gives level 0.
    /// </summary>
    private int GetOrePriceLevel() {
        return slot.itemData.itemTier * slot.itemData.affixList.Count;
    }

    private int GetGemPriceLevel() {
        // Tier 1 with 3 affixes gives 0 and tier 2 with 4 affixes gives 5.
        return (slot.itemData.itemTier * slot.itemData.affixList.Count) - 3;
    }
}
