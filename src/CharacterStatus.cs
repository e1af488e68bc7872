/// <summary>
/// Character statuses; Haste is first, so it is the default value 0.
/// </summary>
public enum CharacterStatus
{
    Haste,
    ThermalWeapons,
    PoisonedWeapons
}
