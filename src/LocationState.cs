/// <summary>
/// State of the zone the party is in, run by LocationManager's locationStateContext: the zone's
/// data and the party's progress through its encounters.
/// </summary>
public class LocationState : State
{
    public LocationData locationData;
    public FarmingState farmingState = new FarmingState();

    /// <summary>
    /// A new zone starts with no encounters done.
    /// </summary>
    public void SetLocationData(LocationData data)
    {
        locationData = data;
        Reset();
    }

    public override void Behave()
    {
        farmingState.Behave();
    }

    public override void Reset()
    {
        base.Reset();
        farmingState.Reset();
    }
}
