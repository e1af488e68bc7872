/// <summary>
/// Hero classes, saved as ints; the order is that of the class tabs and of the starter weapons.
/// </summary>
public enum CharacterClass
{
    Warrior,
    Archer,
    Mage
}
