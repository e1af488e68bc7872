/// <summary>
/// Ability ids, saved as lists indexed by value (abilityLevels, abilityExperience).
/// </summary>
public enum Ability
{
    CounterAttack,
    Fury,
    BurningTips,
    PoisonTips,
    FireArrow,
    PoisonArrow,
    RapidFire,
    RainOfArrows,
    ToxicCloud,
    MultipleShot
}
