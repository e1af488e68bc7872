/// <summary>
/// Talent kinds, one per attribute; Strength is first, so it is the default value 0.
/// </summary>
public enum TalentType
{
    Strength,
    Dexterity,
    Intelligence
}
