/// <summary>
/// The adventure loop: walk, then meet the encounter (a fight or an event), then walk again.
/// Walking stays the first child, as PlayerManager.walkTimer reads it there.
/// </summary>
public class CharacterState_Adventuring : StateLoop
{
    public CharacterState_Adventuring()
    {
        stateList.Add(new AdventureState_Walking());
        stateList.Add(new AdventureState_Encounter());
    }
}
