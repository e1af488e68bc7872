/*
 * Keeps a displayed ore amount equal to the inventory salvage price. It recalculates when enabled
 * and whenever an item is received or salvaged, and shows 0 when the whole inventory is salvaged.
 */
using UnityEngine;

public class SalvagePrice : MonoBehaviour
{
    public ResourceValue resourceValue;
    void Awake()
    {
        ApplicationManager.instance.listenerManager.StartListening(ListenerName.SalvageAllInventory, ResetZero);
        ApplicationManager.instance.listenerManager.StartListening(ListenerName.ReceivedItem, ResetPrice);
        ApplicationManager.instance.listenerManager.StartListening(ListenerName.SalvageItem, ResetPrice);
    }
    void OnEnable()
    {
        ResetPrice();
    }
    void ResetPrice()
    {
        int price = ApplicationManager.instance.gameManager.playerManager.GetSalvageInventoryPrice();
        resourceValue.SetResource(ResourceType.Ore, price);
    }
    void ResetZero()
    {
        resourceValue.SetResource(ResourceType.Ore, 0);
    }
}
