/*
 * Raises the quality of the item in a slot for a gold price that depends on its current quality.
 * It keeps the shown price and the button's enabled state in step with that item. UpdatePrice runs
 * on enable and on the SelectedEquipmentItem and ModifiedItem events. Clicked checks affordability
 * again before charging, then refreshes the slot and the item display.
 */
using UnityEngine;
using UnityEngine.UI;

public class ImproveItemQualityButton : MonoBehaviour
{
    private Button btn;
    public ItemSlotDisplay slot;
    public ItemDisplay display;
    public PriceData priceData;
    public ResourceValue resourceDisplay;

    void Awake()
    {
        btn = GetComponent<Button>();
        btn.onClick.AddListener(Clicked);

        ApplicationManager.instance.listenerManager.StartListening(ListenerName.SelectedEquipmentItem, UpdatePrice);
        ApplicationManager.instance.listenerManager.StartListening(ListenerName.ModifiedItem, UpdatePrice);
    }

    void OnEnable()
    {
        UpdatePrice();
    }

    void Clicked() {
        // The price tier is Quality - 1, so a quality-1 item uses tier 0. The check and the charge
        // use the same tier.
        if(slot.itemData != null && ApplicationManager.instance.gameManager.resourceManager.CanAfford(priceData, (slot.itemData.Quality - 1))) {
            priceData.ChargePrice(slot.itemData.Quality - 1);

            ApplicationManager.instance.gameManager.itemManager.IncreaseItemQuality(slot.itemData);
            slot.Refresh();
            display.Refresh();
        }
    }

    void UpdatePrice() {
        // Quality 10 or more is treated as the top: the price is still shown but the button stays
        // disabled. With no item the price display is left as it was.
        if (slot.itemData != null && slot.itemData.Quality < 10) {
            var prices = priceData.GetPrices(slot.itemData.Quality - 1);
            resourceDisplay.SetResource(ResourceType.Gold, prices[ResourceType.Gold]);
            if (ApplicationManager.instance.gameManager.resourceManager.CanAfford(priceData, (slot.itemData.Quality - 1))) {
                btn.interactable = true;
            } else {
                btn.interactable = false;
            }
        } else {
            if (slot.itemData != null) {
                var prices = priceData.GetPrices(slot.itemData.Quality - 1);
                resourceDisplay.SetResource(ResourceType.Gold, prices[ResourceType.Gold]);
            }
            btn.interactable = false;
        }
    }
}
