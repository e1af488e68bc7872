/*
 * Equips an inventory item on the shown character through the server. When the slot is free this
 * takes one request. When the slot is taken it takes two chained requests: the worn item moves to
 * the mule first, then the held inventory item moves onto the character.
 * character.inventoryItemHold and equippedItemHold carry the items across the asynchronous
 * callbacks. StartedItemSwap and CompletedItemSwap disable and re-enable every listening equip
 * button around the operation. Every callback that ends the operation, on success or failure,
 * clears both holds and raises CompletedItemSwap.
 */
using ElvaRia.Api.Responses;
using UnityEngine;
using UnityEngine.UI;

public class EquipItemButton : MonoBehaviour
{
    private Button btn;
    public ItemData itemData;
    public InventoryItemButton selectedButton;
    /// <summary>
    /// Set on click and reused by the callbacks, which work on this stored character even if the UI
    /// shows another one by then.
    /// </summary>
    Character character;
    // Start is called before the first frame update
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
        string message = string.Empty;
        //check to see if item can be equipped
        if (character.CanEquipItem(itemData, out message))
        {
            if(character.inventoryItemHold != null)
            {
                // A non-null hold means an earlier move is still waiting on the server, so this
                // click is ignored.
                return; //item is currently being moved
            }

            ApplicationManager.instance.listenerManager.TriggerEvent(ListenerName.StartedItemSwap);

            bool isSlotEmpty = character.isSlotEmpty(itemData.slot);
            int isRing2 = 0;

            //double check ring slots
            if (!isSlotEmpty)
            {
                // A Ring1 item whose slot is taken falls back to Ring2. If Ring2 is empty, the
                // item goes there with isRing2 = 1. If both are taken, the swap path replaces the
                // Ring1 item and sends isRing2 = 0.
                if (itemData.slot == ItemSlot.Ring1)
                {
                    isSlotEmpty = character.isSlotEmpty(ItemSlot.Ring2);
                    isRing2 = 1;
                }
            }

            // Set before either request so the callbacks know which inventory item is moving.
            character.inventoryItemHold = itemData;

            if(isSlotEmpty)
            {
                ServerManager.MoveItemRequest request = new ServerManager.MoveItemRequest();
                request.isSwap = 0;
                request.isRing2 = isRing2;
                request.itemId = itemData.itemId;
                request.characterId = character.characterData.characterId;
                request.itemInstanceId = itemData.itemInstanceId;
                ApplicationManager.instance.serverManager.MoveItemFromMuleToCharacter(request, OnMovedItem);
            }
            else
            {
                //There is already an item on the character, switch them
                ItemData old = character.EquippedItems[itemData.slot];
                // The worn item is parked here so SwappingItemStep1 can hand it to
                // OnMovedItemToMule.
                character.equippedItemHold = old;
                ServerManager.MoveItemRequest request = new ServerManager.MoveItemRequest();
                request.isSwap = 1;
                request.isRing2 = 0;
                request.itemId = old.itemId;
                request.characterId = character.characterData.characterId;
                request.itemInstanceId = old.itemInstanceId;
                // The old item leaves the character first; the new item is only requested in
                // SwappingItemStep1, after that move succeeds.
                ApplicationManager.instance.serverManager.MoveItemFromCharacterToMule(request, SwappingItemStep1);
            }
        }
    }

    void OnMovedItem(ServerEventResponse result)
    {
        if(result.ScriptData.GetBoolean("WasSuccessful").Value)
        {
            //inventory will have already been updated, just update client char i guess
            selectedButton.ClearItem();
            // OnMovedItemToCharacter reads inventoryItemHold, so the holds are cleared only
            // afterwards.
            character.OnMovedItemToCharacter(character.inventoryItemHold);
          
        }

        // Raised on failure too, so the equip buttons come back even when the move was refused.
        ApplicationManager.instance.listenerManager.TriggerEvent(ListenerName.CompletedItemSwap);
        character.equippedItemHold = null;
        character.inventoryItemHold = null;
    }

    //swapping out currently worn item step 1
    public void SwappingItemStep1(ServerEventResponse result)
    {
       
        // Also requires the hold to be still set, so the swap stops here rather than sending step
        // 2 without an item.
        if(result.ScriptData.GetBoolean("WasSuccessful").Value && character != null && character.inventoryItemHold !=null)
        {
            //works, start part 2
            selectedButton.ClearItem();
            character.OnMovedItemToMule(result, character.equippedItemHold);
            ServerManager.MoveItemRequest request = new ServerManager.MoveItemRequest();
            request.isSwap = 0;
            request.isRing2 = 0;
            request.itemId = character.inventoryItemHold.itemId;
            request.characterId = character.characterData.characterId;
            request.itemInstanceId = character.inventoryItemHold.itemInstanceId;
            ApplicationManager.instance.serverManager.MoveItemFromMuleToCharacter(request, SwappingItemStep2);
            // Only the equipped hold is cleared; inventoryItemHold must survive until
            // SwappingItemStep2 reads it.
            character.equippedItemHold = null;
        }
        else
        {
            //somethings wrong, stop swapping
            ApplicationManager.instance.listenerManager.TriggerEvent(ListenerName.CompletedItemSwap);
            character.equippedItemHold = null;
            character.inventoryItemHold = null;
        }

    }

    //finalize swapping items.
    public void SwappingItemStep2(ServerEventResponse result)
    {
        if (result.ScriptData.GetBoolean("WasSuccessful").Value && character != null)
        {
            character.OnMovedItemToCharacter(character.inventoryItemHold);
        }

        // Both holds are cleared and CompletedItemSwap is raised whatever the result, ending the
        // two-step swap.
        character.equippedItemHold = null;
        character.inventoryItemHold = null;

        ApplicationManager.instance.listenerManager.TriggerEvent(ListenerName.CompletedItemSwap);
    }
}
