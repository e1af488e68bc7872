// The village's content: what each building costs and how many may stand, and the village upgrades (production
// rises at once, ore mining is researched) with their prices. Titles and descriptions are localization keys.
using UnityEngine;

public static partial class GameContent
{
    public static IncrementorData Incrementor(string titleKey, PriceData price, int maxLevel = 0)
    {
        var data = Asset<IncrementorData>(titleKey);
        data.TitleKey = titleKey;
        data.DescriptionKey = titleKey + "_description";
        data.priceData = price;
        data.maxLevel = maxLevel;
        return data;
    }

    // A cottage costs more for each one standing; the others are one of a kind.
    public static PriceData BuildingPrice(BuildingType type)
    {
        switch (type)
        {
            case BuildingType.Cottage: return Price("CottagePrice", (ResourceType.Gold, 50, 100));
            case BuildingType.Alchemist: return Price("AlchemistPrice", (ResourceType.Gold, 200, 0), (ResourceType.Wood, 50, 0));
            case BuildingType.PetHouse: return Price("PetHousePrice", (ResourceType.Gold, 300, 0), (ResourceType.Wood, 100, 0));
            default: return Price(type + "Price", (ResourceType.Gold, 200, 0), (ResourceType.Wood, 100, 0));
        }
    }

    // A cottage houses a hero, of whom a party has three at most (CottageIncrementor); the row hides at the limit.
    public static int BuildingLimit(BuildingType type) => type == BuildingType.Cottage ? 3 : 1;

    public const int UpgradeMaxLevel = 3;

    // Food and wood production: a level more pays one more of the resource each minute.
    public static IncrementorData ProductionUpgrade(ResourceType resource) =>
        Incrementor(resource.ToString().ToLower() + "_production", Price(resource + "ProductionPrice", (ResourceType.Gold, 50, 50)), UpgradeMaxLevel);

    // Ore production is researched; the price holds wood, from which finishing the research early is priced in gold.
    public static IncrementorData OreResearch() =>
        Incrementor("ore_production", Price("OreProductionPrice", (ResourceType.Gold, 100, 100), (ResourceType.Wood, 50, 50)), UpgradeMaxLevel);

    public const float OreResearchSeconds = 120;
}
