/// <summary>
/// Village upgrades, saved as a list indexed by value. None (the default) marks an incrementor that upgrades nothing.
/// </summary>
public enum UpgradeType
{
    None,
    FoodProduction,
    OreProduction,
    WoodProduction,
    BlacksmithCrafting
}
