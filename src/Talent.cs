/// <summary>
/// Talents, saved as a list indexed by value: four strength, four dexterity, four intelligence talents.
/// </summary>
public enum Talent
{
    HealthPerTap,
    PhysicalDamage,
    PhysicalResist,
    Health,
    DamagePerTap,
    ToxicDamage,
    DodgeChance,
    Speed,
    ManaPerTap,
    ElementalDamage,
    ElementalResist,
    CritDamage
}
