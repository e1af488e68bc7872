using UnityEngine;

/// <summary>
/// Map event that grants one of four resources when opened.
/// </summary>
[CreateAssetMenu]
public class Event_TreasureChest : EventSpawnData
{
    public int GoldAmt;
    public int WoodAmt;
    public int OreAmt;
    public int GemAmt;

    public float GoldChance = 0.5f;
    public float WoodChance = 0.75f;
    public float OreChance = 0.99f;
    readonly float GemChance = 1.0f;


    public override void init(EventSpawnData template)
    {
        base.init(template);
        // The cast requires template to be an Event_TreasureChest, otherwise it throws
        // InvalidCastException.
        Event_TreasureChest data = (Event_TreasureChest)template;
        GoldAmt = data.GoldAmt;
        WoodAmt = data.WoodAmt;
        OreAmt = data.OreAmt;
        GemAmt = data.GemAmt;

        GoldChance = data.GoldChance;
        WoodChance = data.WoodChance;
        OreChance = data.OreChance;

        eventDelegate = ReceiveTreasure;
    }

    /// <summary>
    /// Exactly one resource is granted per chest. Rolls below GoldChance give gold, below WoodChance
    /// wood, below OreChance ore, and the rest gems; by default 0.5, 0.75 and 0.99, so gems about 1 in
    /// 100.
    /// </summary>
    public void ReceiveTreasure()
    {
        float rand = Random.value;

        if(rand < GoldChance)
        {
            ApplicationManager.instance.gameManager.resourceManager.AddResources(ResourceType.Gold, GoldAmt);
        }
        else if(rand < WoodChance)
        {
            ApplicationManager.instance.gameManager.resourceManager.AddResources(ResourceType.Wood, WoodAmt);
        }
        else if (rand < OreChance)
        {
            ApplicationManager.instance.gameManager.resourceManager.AddResources(ResourceType.Ore, OreAmt);
        }
        else
        {
            ApplicationManager.instance.gameManager.resourceManager.AddResources(ResourceType.Gem, GemAmt);
        }
    }
}
