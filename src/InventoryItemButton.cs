/*
 * Inventory or equipment slot that shows an item's icon and quality colour. It tints the slot when
 * the character on screen can't equip the item, and routes clicks according to the panel it
 * belongs to. Setup is done lazily in Init, guarded by init, and each public entry calls it first.
 * That lets data be set on a slot whose Awake hasn't run yet. Init also subscribes to swap events,
 * which lock the button during an item swap, and to refresh events, which redo the equip check.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

public class InventoryItemButton : MonoBehaviour
{
    private Button btn;
    public GameObject AffixPrefab;
    public ItemData itemData;
    private Image ItemIcon;
    private RawImage ItemQualityBackground;
    public Image SlotImage;
    public bool IsAnEquippedSlot;
    public ItemSlot equippedSlot;
    public InventoryEquipmentPanel equipmentPanel;
    public InventoryItemPanel ItemPanel;

    public Sprite EmptySlotSprite;
    public Sprite GearSlotSprite;

    private bool init = false;


    private void Awake()
    {
        if(!init) Init();
    }

    private void OnEnable()
    {
        if(!init) Init();
    }

    /// <summary>
    /// Expects children named exactly "ItemIcon", "itemQualityBackground" and "SlotBG". init is set
    /// last, so the listeners are registered once per successful Init.
    /// </summary>
    private void Init() {
        btn = GetComponent<Button>();
        btn.onClick.AddListener(Selected);

        ItemIcon = transform.Find("ItemIcon").GetComponent<Image>();
        
        ItemQualityBackground = transform.Find("itemQualityBackground").GetComponent<RawImage>();

        SlotImage = transform.Find("SlotBG").GetComponent<Image>();

        ApplicationManager.instance.listenerManager.StartListening(ListenerName.StartedItemSwap, StartedSwap);
        ApplicationManager.instance.listenerManager.StartListening(ListenerName.CompletedItemSwap, CompletedSwap);
        ApplicationManager.instance.listenerManager.StartListening(ListenerName.RefreshedCharacterDetail, CheckCanEquip);
        ApplicationManager.instance.listenerManager.StartListening(ListenerName.SalvageAllInventory, CheckCanEquip);
        init = true;
    }

    private void CheckCanEquip() {
        // Resetting to white first means an empty slot, or no character on screen, ends up
        // untinted. It is tinted when the character can't equip the item or the item is disabled.
        SlotImage.color = Color.white;
        if (itemData != null && ApplicationManager.instance.gameManager.uiManager.CurrentShownCharacter != null) {
            var character = ApplicationManager.instance.gameManager.uiManager.CurrentShownCharacter;
            if (!character.CanEquipItem(itemData, out _, !IsAnEquippedSlot) || !itemData.isEnabled) {
                SlotImage.color = ApplicationManager.instance.gameManager.uiManager.CantEquipItemColor;
                Debug.Log(itemData.itemName + " turning red ");
            }
        }
    }

    public void SetItemData(ItemData _itemData) {
        if(!init) Init();

        itemData = _itemData;

        ItemIcon.enabled = true;
        ItemQualityBackground.enabled = true;
        ItemIcon.sprite = itemData.icon;
        // Quality maps to QualityColors with an offset of one. Quality 0, or a quality past the
        // end of the list, takes the first colour; for example, with 3 colours, quality 5 uses
        // colour 0.
        if (ApplicationManager.instance.gameManager.itemManager.QualityColors.Count > itemData.Quality - 1 && itemData.Quality > 0)
        {
            ItemQualityBackground.color = ApplicationManager.instance.gameManager.itemManager.QualityColors[itemData.Quality - 1];
        }
        else
        {
            ItemQualityBackground.color = ApplicationManager.instance.gameManager.itemManager.QualityColors[0];
        }

        SlotImage.sprite = GearSlotSprite;
    }

    public void ClearItem() {
        if (!init) Init();

        // Removes the item from the player's inventory only for plain inventory slots, or equipped
        // slots whose panel shows the backpack.
        if (!IsAnEquippedSlot || (equipmentPanel != null && equipmentPanel.source == InventoryEquipmentPanel.InventorySource.Backpack)) {
            ApplicationManager.instance.gameManager.playerManager.InventoryItems.Remove(itemData);
        }

        ClearData();

        SlotImage.sprite = EmptySlotSprite;
    }

    /// <summary>
    /// Only empties the display and itemData, whereas ClearItem may also remove the item from the
    /// player's inventory.
    /// </summary>
    public void ClearData() {
        if (!init) Init();

        ItemIcon.enabled = false;
        ItemIcon.sprite = null;
        ItemQualityBackground.enabled = false;

        itemData = null;

        SlotImage.sprite = EmptySlotSprite;
    }

    public void Selected() {
        if (!init) Init();
        // ModifyItem hands the item and this slot's transform to the equipment panel. Inventory
        // refreshes the character detail, then marks this slot as selected. Any other panel value
        // ignores the click.
        if (ItemPanel == InventoryItemPanel.ModifyItem)
        {
            equipmentPanel.SetSelectedItem(itemData, transform);
        }
        else if(ItemPanel == InventoryItemPanel.Inventory)
        {
            ApplicationManager.instance.gameManager.uiManager.RefreshCharacterDetail();
            ApplicationManager.instance.gameManager.uiManager.SetSelectedItemSlot(this);
        }
    }

    private void StartedSwap() {
        btn.interactable = false;
    }

    private void CompletedSwap() {
        btn.interactable = true;
    }
}
