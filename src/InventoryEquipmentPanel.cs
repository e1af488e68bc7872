/*
 * Lists backpack or warehouse items, as source says, across a fixed set of slot buttons, and
 * tracks the slot the player selected. Slots refill at Start, on every enable and on each
 * ReceivedItem event. Selecting raises SelectedEquipmentItem first, which clears this panel's own
 * selection and highlight through SomeItemSelected, and then records the new item and slot. The
 * select button is optional, and every use of it checks for null.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;
using TMPro;

public class InventoryEquipmentPanel : MonoBehaviour
{
    public ItemData selectedItem;
    public Button SelectItemButton;
    public GameObject slotHighlightPrefab;
    public List<InventoryItemButton> slots;
    GameObject slotHighlight;
    public InventoryItemButton selectedSlot;
    public ItemDisplay itemDisplay;
    public ItemSlotDisplay itemSlotDisplay;

    public enum InventorySource { Backpack, Warehouse }
    public InventorySource source;

    void Start()
    {
        if(SelectItemButton != null)
        {
            SelectItemButton.onClick.AddListener(SelectItem);
            SelectItemButton.gameObject.SetActive(false);
        }

        // Kept inactive and without a parent until a slot is selected.
        slotHighlight = Instantiate(slotHighlightPrefab);
        slotHighlight.SetActive(false);

        ApplicationManager.instance.listenerManager.StartListening(ListenerName.SelectedEquipmentItem, SomeItemSelected);
        ApplicationManager.instance.listenerManager.StartListening(ListenerName.ReceivedItem, LoadInventory);
        LoadInventory();
    }

    public void OnEnable()
    {
        // Reloads each time the panel is shown. On first activation this runs before Start, so the
        // inventory loads twice.
        LoadInventory();
    }

    public void LoadInventory()
    {
        List<ItemData> items;
        if(source == InventorySource.Backpack)
        {
            items = ApplicationManager.instance.gameManager.playerManager.InventoryItems;
        }
        else
        {
            items = ApplicationManager.instance.gameManager.playerManager.WarehouseItems;
        }

        int index = 0;
        foreach (var slot in slots)
        {
            // Items past the slot count are not shown, and slots past the item count are cleared.
            // For example, 3 items in 5 slots fill slots 0–2 and clear slots 3–4.
            if (items.Count > index)
            {
                slot.SetItemData(items[index]);
            }
            else
            {
                slot.ClearData();
            }
            index += 1;
        }
    }

    public void SetSelectedItem(ItemData item, Transform slot)
    {
        // Raised first: SomeItemSelected sets selectedItem and selectedSlot to null, so setting
        // them earlier would lose them if the handler runs at once.
        ApplicationManager.instance.listenerManager.TriggerEvent(ListenerName.SelectedEquipmentItem);

        selectedItem = item;
        itemDisplay.SetSelectedItem(item);
        if(itemSlotDisplay != null)
        {
            itemSlotDisplay.SetItemData(item);
        }


        if (SelectItemButton != null)
        {
            SelectItemButton.gameObject.SetActive(true);
        }
        slotHighlight.SetActive(true);
        slotHighlight.transform.SetParent(slot, false);

        // If the slot has no InventoryItemButton, selectedSlot is null.
        selectedSlot = slot.gameObject.GetComponent<InventoryItemButton>();
    }

    public void SelectItem()
    {
        if(SelectItemButton != null)
        {
            SelectItemButton.gameObject.SetActive(false);
        }
    }

    private void SomeItemSelected()
    {
        slotHighlight.SetActive(false);
        if (SelectItemButton != null)
        {
            SelectItemButton.gameObject.SetActive(false);
        }
        // Clears the selection whenever any panel announces a selection, this one included.
        selectedItem = null;
        selectedSlot = null;
    }
}
