/// <summary>
/// Terrain and zone types. The terrain values run from low to high ground and equal the height
/// indices of an act's baseLocationDataList.
/// </summary>
public enum LocationType
{
    DeepWater,
    ShallowWater,
    Land,
    Sand,
    Grass,
    Forest,
    Mountain,
    Cave,
    Castle,
    Fort,
    Detail
}
