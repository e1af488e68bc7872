/// <summary>
/// Attributes, saved as a list indexed by value.
/// </summary>
public enum CharacterAttribute
{
    Strength,
    Endurance,
    Dexterity,
    Agility,
    Intelligence,
    Wisdom
}
