/// <summary>
/// Building kinds, sent as ints; the order is that of BuildingManager's BuildingData list.
/// </summary>
public enum BuildingType
{
    Cottage,
    Alchemist,
    PetHouse,
    Blacksmith
}
