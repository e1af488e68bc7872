/*
 * Displays one equipment slot. SetItemData fills in the icon, quality color and gear background
 * for an item, and ClearItem restores the empty look. A click forwards the slot's item, the slot
 * itself and its character to the equipment panel.
 */
using UnityEngine;
using UnityEngine.UI;


public class CharacterEquipmentSlotButton : MonoBehaviour
{
    private Button btn;

    //set appropriate data
    public ItemData itemData;
    Image ItemIcon;
    RawImage ItemQualityBackground;
    public bool IsAnEquippedSlot;
    public ItemSlot equippedSlot;
    public CharacterEquipmentPanel equipmentPanel;
    public Character character;
    Image SlotImage;
    public Sprite EmptySlotSprite;
    public Sprite GearSlotSprite;


    /// <summary>
    /// Child lookups run in Awake rather than Start, so SetItemData can be called on the same frame
    /// the slot is created; the children must exist under these exact names.
    /// </summary>
    void Awake()
    {
        btn = GetComponent<Button>();
        btn.onClick.AddListener(Selected);
        ItemIcon = gameObject.transform.Find("ItemIcon").GetComponent<Image>();
        ItemQualityBackground = gameObject.transform.Find("itemQualityBackground").GetComponent<RawImage>();
        SlotImage = gameObject.transform.Find("SlotBG").GetComponent<Image>();

    }

    public void SetItemData(ItemData _itemData, Character _character)
    {
        itemData = _itemData;
        ItemIcon.enabled = true;
        ItemIcon.sprite = itemData.icon;
        ItemQualityBackground.enabled = true;
        // Quality counts from 1 while QualityColors is zero-based, so Quality 3 picks
        // QualityColors[2].
        ItemQualityBackground.color = ApplicationManager.instance.gameManager.itemManager.QualityColors[itemData.Quality-1];
        character = _character;

        SlotImage.sprite = GearSlotSprite;
    }

    public void ClearItem()
    {
        ItemIcon.enabled = false;
        ItemIcon.sprite = null;
        ItemQualityBackground.enabled = false;
        // character is left as it was, so a later Selected passes a null item together with the
        // previous character.
        itemData = null;
        SlotImage.sprite = EmptySlotSprite;
    }

    public void Selected()
    {
        equipmentPanel.SetSelectedItem(itemData, this, character);
    }
}
