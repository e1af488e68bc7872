/// <summary>
/// Payload for a construct building request; the server callback goes to the building manager.
/// </summary>
public class ConstructBuildingRequest {
	public string Name;
	public int BuildingType;
	public int SlotIndex;
}
