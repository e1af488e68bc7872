/*
 * Sends the selected worn item to the backpack through the server. A click first checks that an
 * item is set, that the character has no move in flight and that the backpack holds fewer than 20
 * items. It then fires StartedItemSwap, parks the item in the character's equippedItemHold and
 * sends the move request. OnMovedItem empties the slot on success, and in every case clears the
 * hold and fires CompletedItemSwap. Those two events disable and re-enable this button, whichever
 * button started the swap.
 */
using ElvaRia.Api.Responses;
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// Takes the selected worn item off the shown character and puts it in the backpack through the
/// server; the counterpart of EquipItemButton.
/// </summary>
public class UnequipItemButton : MonoBehaviour
{
    private Button btn;
    public ItemData itemData;
    public InventoryItemButton selectedButton;
    /// <summary>
    /// Kept from the click, so the server reply acts on the character the request named, even if
    /// another character is shown by then.
    /// </summary>
    Character character;

    void Start()
    {
        btn = GetComponent<Button>();
        btn.onClick.AddListener(Clicked);

        ApplicationManager.instance.listenerManager.StartListening(ListenerName.StartedItemSwap, StartedSwap);
        ApplicationManager.instance.listenerManager.StartListening(ListenerName.CompletedItemSwap, CompletedSwap);
    }

    void StartedSwap()
    {
        btn.interactable = false;
    }

    void CompletedSwap()
    {
        btn.interactable = true;
    }

    void Clicked()
    {
        character = ApplicationManager.instance.gameManager.uiManager.CurrentShownCharacter;
        ApplicationManager.instance.audioManager.PlaySound(ApplicationManager.instance.audioManager.selectItemBlipAudioData);

        // A full backpack (20 items) would drop the item, and a hold means a move is in flight.
        if (itemData == null || character.equippedItemHold != null || ApplicationManager.instance.gameManager.playerManager.InventoryItems.Count >= 20)
        {
            return;
        }

        ApplicationManager.instance.listenerManager.TriggerEvent(ListenerName.StartedItemSwap);
        character.equippedItemHold = itemData;

        ServerManager.MoveItemRequest request = new ServerManager.MoveItemRequest();
        request.isSwap = 0;
        // Set to 1 only when the selected button shows the second ring slot; the request's flags
        // are 0/1 integers.
        request.isRing2 = selectedButton.equippedSlot == ItemSlot.Ring2 ? 1 : 0;
        request.itemId = itemData.itemId;
        request.characterId = character.characterData.characterId;
        request.itemInstanceId = itemData.itemInstanceId;
        ApplicationManager.instance.serverManager.MoveItemFromCharacterToMule(request, OnMovedItem);
    }

    void OnMovedItem(ServerEventResponse result)
    {
        if (result.ScriptData.GetBoolean("WasSuccessful").Value)
        {
            selectedButton.ClearItem();
            // The held item is handed over here, before the hold is cleared below.
            character.OnMovedItemToMule(result, character.equippedItemHold);
        }

        // Runs on failure too, so the hold never stays set and the swap buttons are re-enabled.
        character.equippedItemHold = null;
        ApplicationManager.instance.listenerManager.TriggerEvent(ListenerName.CompletedItemSwap);
    }
}
