/// <summary>
/// Party buff kinds, each named as the income of one resource or currency.
/// </summary>
public enum PartyBuff
{
    GoldIncome,
    FoodIncome,
    WoodIncome,
    GemIncome,
    CrystalIncome
}
