/// <summary>
/// Gift kinds: gold, three resources, and equipment of tiers 2 to 4.
/// </summary>
public enum GiftType
{
    Gold,
    Food,
    Wood,
    Ore,
    T2Equipment,
    T3Equipment,
    T4Equipment
}
