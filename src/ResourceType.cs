/// <summary>
/// Currencies, in the order of the server codes GD, FD, WD, OR, GM, CR.
/// </summary>
public enum ResourceType
{
    Gold,
    Food,
    Wood,
    Ore,
    Gem,
    Crystal
}
