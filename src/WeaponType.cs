/// <summary>
/// None means unarmed. The weapons follow CharacterClass order: a class's weapon is (WeaponType)(class + 1).
/// </summary>
public enum WeaponType
{
    None,
    Sword,
    Bow,
    Staff
}
