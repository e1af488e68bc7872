/// <summary>
/// Party modifier kinds; Buff is the only value.
/// </summary>
public enum PartyModifierType
{
    Buff
}
