/*
 * Holds the level and price state for an upgrade; LevelUp raises the level and rebuilds Price from
 * priceData for the new level.
 */
using System.Collections.Generic;
using UnityEngine;

[CreateAssetMenu]
public class IncrementorData : ScriptableObject
{
    public int currentLevel;
    public int maxLevel;
    public PriceData priceData;

    //localized
    public string TitleKey;
    public string DescriptionKey;

    public Dictionary<ResourceType, int> Price = new Dictionary<ResourceType, int>();


    /// <summary>
    /// Gets the Price of the Incrementor for the given resource type.
    /// </summary>
    /// <param name="type"></param>
    /// <returns></returns>
    public int GetPrice(ResourceType type)
    {
        // Throws KeyNotFoundException if Price has no entry for the given type.
        return Price[type];
    }

    public void Init(IncrementorData baseData)
    {
        currentLevel = baseData.currentLevel;
        maxLevel = baseData.maxLevel;
        priceData = baseData.priceData;
        // Until UpdatePrice replaces it, this Price dictionary is the same object as the
        // template's.
        Price = baseData.Price;
        TitleKey = baseData.TitleKey;
        DescriptionKey = baseData.DescriptionKey;
    }

    public void UpdatePrice()
    {

        Price = priceData.GetPrices(currentLevel);

    }

    public bool LevelUp()
    {

        // A maxLevel of zero or less means there is no cap; with maxLevel 3, levels 0 to 2 rise
        // and level 3 returns false.
        if (currentLevel >= maxLevel && maxLevel > 0)
        {
            return false;
        }
        else
        {
            currentLevel++;

            UpdatePrice();


            return true;
        }
    
    }
}
