/*
 * Computes per-resource prices for a given level and charges them. The lists are matched by index,
 * so entry i of each list belongs to Resources[i].
 */
using UnityEngine;
using System.Collections.Generic;

[CreateAssetMenu]
public class PriceData : ScriptableObject
{
    public List<ResourceType> Resources = new List<ResourceType>();
    public List<int> Prices = new List<int>();
    public List<int> PricesPerLevel = new List<int>();
    public List<float> PriceExponents = new List<float>();

    public void ChargePrice(int level = 0)
    {
        Dictionary<ResourceType, int> prices = GetPrices(level);

        foreach(ResourceType type in prices.Keys)
        {
            ApplicationManager.instance.gameManager.resourceManager.RemoveResources(type, prices[type]);
        }
    }
    

    public Dictionary<ResourceType, int> GetPrices(int level = 0)
    {

        Dictionary<ResourceType, int> newPricesDict = new Dictionary<ResourceType, int>();

        // Only entries present in both Resources and Prices are priced; any extra entries are
        // ignored.
        int loopCount = Mathf.Min(Resources.Count, Prices.Count);

        for (int i = 0; i < loopCount; i++)
        {


            int baseAmount = Prices[i];
            int additionalAmount = PricesPerLevel[i] * level;
            // The level surcharge is squared once for each whole step that PriceExponents exceeds
            // 1, rounded up. Exponent 2 with 5 per level at level 2 turns 10 into 100; exponent 1
            // leaves the surcharge linear.
            for (int j = 0; j < PriceExponents[i] - 1; j++)
            {
                additionalAmount *= additionalAmount;
            }

            int totalAmount = baseAmount + additionalAmount;

            // A zero total stays 0; any other total is multiplied by the party bartering
            // reduction, rounded, and raised to at least 1.
            if (totalAmount == 0)
            {
                newPricesDict.Add(Resources[i], 0);
                continue;
            }

            
            int modPrice = Mathf.RoundToInt(totalAmount * ApplicationManager.instance.gameManager.playerManager.GetPartyBarteringReduction());
            if (modPrice <= 1)
            {
                modPrice = 1;
            }

            newPricesDict.Add(Resources[i], modPrice);


        }

        
        return newPricesDict;
    }
}
