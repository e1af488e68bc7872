/// <summary>
/// Potion kinds; Health is first, so it is the default value 0.
/// </summary>
public enum PotionType
{
    Health,
    Mana
}
