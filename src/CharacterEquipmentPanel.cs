/*
 * Shows one party member's equipped items, picked by characterIndex from the player manager's
 * character list, and lets the player pick one slot's item to inspect. Start wires the select
 * button and the EquippedItem and SelectedEquipmentItem events, then fills the panel once, and
 * each EquippedItem event refills it. SetSelectedItem raises SelectedEquipmentItem, whose handler
 * here hides the highlight and the select button, before it shows them again on the chosen slot.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;
using TMPro;

public class CharacterEquipmentPanel : MonoBehaviour
{
    public Character character;

    public Image portraitImage;
    public ItemData selectedItem;
    public Button SelectItemButton;
    public GameObject slotHighlightPrefab;
    public List<CharacterEquipmentSlotButton> slots;
    GameObject slotHighlight;
    public TextMeshProUGUI nameText;
    public ItemDisplay itemDisplay;
    public ItemSlotDisplay itemSlotDisplay;

    [Range(0,4)]
    public int characterIndex;

    void Start()
    {
        SelectItemButton.onClick.AddListener(SelectItem);
        SelectItemButton.gameObject.SetActive(false);

        // One highlight object per panel is moved from slot to slot, instead of one per slot.
        slotHighlight = Instantiate(slotHighlightPrefab);
        slotHighlight.SetActive(false);

        ApplicationManager.instance.listenerManager.StartListening(ListenerName.SelectedEquipmentItem, SomeItemSelected);
        ApplicationManager.instance.listenerManager.StartListening(ListenerName.EquippedItem, ItemEquipped);

        // Fills the panel at once instead of waiting for the first EquippedItem event.
        ItemEquipped();
    }

    private void ItemEquipped()
    {
        var playerCharacters = ApplicationManager.instance.gameManager.playerManager.GetCharacters();
        // characterIndex can go past the party size; for example, index 3 with 2 characters hides
        // child 0 instead of indexing out of range.
        if (characterIndex < playerCharacters.Count)
        {
            gameObject.transform.GetChild(0).gameObject.SetActive(true);
            SetCharacter(playerCharacters[characterIndex]);
        }
        else
        {
            gameObject.transform.GetChild(0).gameObject.SetActive(false);
        }
    }

    public void SetCharacter(Character _character)
    {
        character = _character;
        // character and its characterData must be non-null; a null here throws before any slot is
        // updated.
        nameText.text = character.characterData.characterName;

        foreach (var slot in slots)
        {
            // Slots with no entry in EquippedItems are cleared.
            if (character.EquippedItems.ContainsKey(slot.equippedSlot))
            {
                // The lookup uses slot.equippedSlot, so each button shows the item equipped in its
                // own slot.
                slot.SetItemData(character.EquippedItems[slot.equippedSlot], character);
            }
            else
            {
                slot.ClearItem();
            }
        }
    }

    public void SetSelectedItem(ItemData item, CharacterEquipmentSlotButton slot, Character _character)
    {
        selectedItem = item;
        itemDisplay.SetSelectedItem(item);
        itemSlotDisplay.SetItemData(item);

        ApplicationManager.instance.gameManager.uiManager.CurrentShownCharacter = _character;
        // Raised before the highlight is shown, because this panel's own SomeItemSelected hides
        // it.
        ApplicationManager.instance.listenerManager.TriggerEvent(ListenerName.SelectedEquipmentItem);

        SelectItemButton.gameObject.SetActive(true);
        slotHighlight.SetActive(true);
        // worldPositionStays false keeps the prefab's local layout, so the highlight sits on the
        // slot as the prefab defines.
        slotHighlight.transform.SetParent(slot.transform, false);
    }

    public void SelectItem()
    {
        // Only the button is hidden; the selected item and the highlight stay.
        SelectItemButton.gameObject.SetActive(false);
    }

    private void SomeItemSelected()
    {
        slotHighlight.SetActive(false);
        SelectItemButton.gameObject.SetActive(false);
    }
}
