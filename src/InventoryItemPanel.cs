/// <summary>
/// Inventory item panels; Inventory is first, so it is the default value.
/// </summary>
public enum InventoryItemPanel
{
    Inventory,
    ModifyItem
}
