/// <summary>
/// A tile on the map, made from its location data.
/// </summary>
public class Location
{
    public LocationData data;

    public Location(LocationData _data)
    {
        this.data = _data;
    }
}
