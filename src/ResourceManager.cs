/*
 * Keeps the player's six resource totals, mirrors every change to the server manager and shows the
 * totals in text fields each frame. Awake fills lookup tables from inspector fields and starts a
 * repeating server timer, whose tick adds production from upgrade levels. Start subscribes to
 * purchase grants, which switch on doubling for some resources. AddResources applies the
 * production modifier, any party buff and a purchased doubling before updating the total and the
 * server, and it can optionally spawn an explosion effect.
 */
using System.Collections.Generic;
using TMPro;
using UnityEngine;
/// <summary>
/// Plain holder of one integer amount per resource, with no behaviour of its own.
/// </summary>
public class ResourcePackage
{
    public int goldAmt;
    public int foodAmt;
    public int woodAmt;
    public int oreAmt;
    public int gemAmt;
    public int runeAmt;
}
public class ResourceManager : MonoBehaviour
{

    public TextMeshProUGUI GoldText;
    public TextMeshProUGUI FoodText;
    public TextMeshProUGUI WoodText;
    public TextMeshProUGUI OreText;
    public TextMeshProUGUI GemText;
    public TextMeshProUGUI CrystalText;
    public Sprite GoldIcon;
    public Sprite FoodIcon;
    public Sprite WoodIcon;
    public Sprite OreIcon;
    public Sprite GemIcon;
    public Sprite CrystalIcon;
    /// <summary>
    /// Local totals keyed by resource type; Awake adds all six keys, so indexing by any of them
    /// works afterwards.
    /// </summary>
    public Dictionary<ResourceType, int> CurrentResources = new Dictionary<ResourceType, int>();
    public Dictionary<ResourceType, Sprite> ResourceSprites = new Dictionary<ResourceType, Sprite>();
    public GameObject ResourceValuePrefab;
    /// <summary>
    /// Fraction added on top of base production per resource: 0 leaves amounts unchanged, and 0.5
    /// adds half.
    /// </summary>
    public Dictionary<ResourceType, float> ResourceProductionModifiers = new Dictionary<ResourceType, float>();

    /// <summary>
    /// Each flag doubles its resource in AddResources once CheckPurchase finds the matching
    /// purchase owned.
    /// </summary>
    private bool crystalMultiplier;
    private bool gemMultiplier;
    private bool woodMultiplier;
    private bool goldMultiplier;
    public Dictionary<ResourceType, GameObject> ResourceExplosions = new Dictionary<ResourceType, GameObject>();
    public Dictionary<ResourceType, AudioData> ResourceSounds = new Dictionary<ResourceType, AudioData>();

    public GameObject GoldExplosion;
    public GameObject FoodExplosion;
    public GameObject WoodExplosion;
    public GameObject OreExplosion;
    public GameObject GemExplosion;
    public GameObject CrystalExplosion;

    public AudioData GoldSound;
    public AudioData FoodSound;
    public AudioData WoodSound;
    public AudioData OreSound;
    public AudioData GemSound;
    public AudioData CrystalSound;


    private ServerTimer resourceCollectionTimer;

    /// <summary>
    /// Dictionary.Add throws on a duplicate key, so these tables can only be filled once. The
    /// sprite, explosion and sound tables capture the inspector values present at this point.
    /// </summary>
    private void Awake()
    {
       
        CurrentResources.Add(ResourceType.Gold, 0);
        CurrentResources.Add(ResourceType.Food, 0);
        CurrentResources.Add(ResourceType.Wood, 0);
        CurrentResources.Add(ResourceType.Ore, 0);
        CurrentResources.Add(ResourceType.Gem, 0);
        CurrentResources.Add(ResourceType.Crystal, 0);

        ResourceSprites.Add(ResourceType.Gold, GoldIcon);
        ResourceSprites.Add(ResourceType.Food, FoodIcon);
        ResourceSprites.Add(ResourceType.Wood, WoodIcon);
        ResourceSprites.Add(ResourceType.Ore, OreIcon);
        ResourceSprites.Add(ResourceType.Gem, GemIcon);
        ResourceSprites.Add(ResourceType.Crystal, CrystalIcon);

        ResourceProductionModifiers.Add(ResourceType.Gold, 0);
        ResourceProductionModifiers.Add(ResourceType.Food, 0);
        ResourceProductionModifiers.Add(ResourceType.Wood, 0);
        ResourceProductionModifiers.Add(ResourceType.Ore, 0);
        ResourceProductionModifiers.Add(ResourceType.Gem, 0);
        ResourceProductionModifiers.Add(ResourceType.Crystal, 0);

        ResourceExplosions.Add(ResourceType.Gold, GoldExplosion);
        ResourceExplosions.Add(ResourceType.Food, FoodExplosion);
        ResourceExplosions.Add(ResourceType.Wood, WoodExplosion);
        ResourceExplosions.Add(ResourceType.Ore, OreExplosion);
        ResourceExplosions.Add(ResourceType.Gem, GemExplosion);
        ResourceExplosions.Add(ResourceType.Crystal, CrystalExplosion);

        ResourceSounds.Add(ResourceType.Gold, GoldSound);
        ResourceSounds.Add(ResourceType.Food, FoodSound);
        ResourceSounds.Add(ResourceType.Wood, WoodSound);
        ResourceSounds.Add(ResourceType.Ore, OreSound);
        ResourceSounds.Add(ResourceType.Gem, GemSound);
        ResourceSounds.Add(ResourceType.Crystal, CrystalSound);

        // The timer is marked repeating so OnResourceCollection runs on every cycle of the 60
        // interval, not just once; the game manager's server timer manager must already exist
        // during Awake.
        resourceCollectionTimer = ApplicationManager.instance.gameManager.serverTimerManager.AddNewServerTimer("resourceCollection", 60);
        resourceCollectionTimer.repeat = true;
        resourceCollectionTimer.doOnComplete.Add(OnResourceCollection);
        resourceCollectionTimer.ResetTimer();
    }

    private void Start()
    {
        // Each purchase grant re-checks the owned purchases, which may turn multipliers on.
        ApplicationManager.instance.listenerManager.StartListening(ListenerName.PurchaseGranted, CheckPurchase);
    }

    /// <summary>
    /// Uses each production upgrade's level as the base amount for food, ore and wood, and skips
    /// levels of zero. The amount still passes through the modifiers in AddResources; for example,
    /// level 3 with a 0.5 food modifier and no buff yields 4.
    /// </summary>
    private void OnResourceCollection()
    {
        if(ApplicationManager.instance.gameManager.incrementorManager.UpgradeLevels[UpgradeType.FoodProduction] > 0)
            AddResources(ResourceType.Food, ApplicationManager.instance.gameManager.incrementorManager.UpgradeLevels[UpgradeType.FoodProduction]);

        if (ApplicationManager.instance.gameManager.incrementorManager.UpgradeLevels[UpgradeType.OreProduction] > 0)
            AddResources(ResourceType.Ore, ApplicationManager.instance.gameManager.incrementorManager.UpgradeLevels[UpgradeType.OreProduction]);

        if (ApplicationManager.instance.gameManager.incrementorManager.UpgradeLevels[UpgradeType.WoodProduction] > 0)
            AddResources(ResourceType.Wood, ApplicationManager.instance.gameManager.incrementorManager.UpgradeLevels[UpgradeType.WoodProduction]);
    }

    /// <summary>
    /// Flags are only ever switched on here, so a later grant never turns one off.
    /// </summary>
    private void CheckPurchase()
    {
        if(ApplicationManager.instance.gameManager.iaPurchasingManager.PlayerOwnedPurchases.Contains(IAPurchasingManager.multiplier_crystal))
        {
            crystalMultiplier = true;
        }

        if (ApplicationManager.instance.gameManager.iaPurchasingManager.PlayerOwnedPurchases.Contains(IAPurchasingManager.multiplier_gem))
        {
            gemMultiplier = true;
        }

        if (ApplicationManager.instance.gameManager.iaPurchasingManager.PlayerOwnedPurchases.Contains(IAPurchasingManager.multiplier_gold))
        {
            goldMultiplier = true;
        }

        if (ApplicationManager.instance.gameManager.iaPurchasingManager.PlayerOwnedPurchases.Contains(IAPurchasingManager.multiplier_wood))
        {
            woodMultiplier = true;
        }
    }

    /// <summary>
    /// Maps the resource to its party buff and returns that buff's active value, or 0 if none is
    /// active; ore has no mapped buff and always gets 0.
    /// </summary>
    public float GetIncreaseFromBuff(ResourceType type)
    {
        float modifier = 0;
        PartyBuff buffType = PartyBuff.GemIncome;
        bool shouldApply = false;

        if (type == ResourceType.Food)
        {
            buffType = PartyBuff.FoodIncome;
            shouldApply = true;
        }
        else if (type == ResourceType.Gold)
        {
            buffType = PartyBuff.GoldIncome;
            shouldApply = true;
        }
        else if (type == ResourceType.Wood)
        {
            buffType = PartyBuff.WoodIncome;
            shouldApply = true;
        }
        else if (type == ResourceType.Gem)
        {
            buffType = PartyBuff.GemIncome;
            shouldApply = true;
        }
        else if (type == ResourceType.Crystal)
        {
            buffType = PartyBuff.CrystalIncome;
            shouldApply = true;
        }

        if (shouldApply && ApplicationManager.instance.gameManager.playerManager.ActiveBuffs.ContainsKey(buffType))
        {
            modifier += ApplicationManager.instance.gameManager.playerManager.ActiveBuffs[buffType];
        }

        return modifier;
    }

    /// <summary>
    /// Scales amt by (1 + production modifier) × (1 + buff) and truncates to int: 10 gold with
    /// modifier 0 and buff 0.5 gives 15, while 7 gives 10 because 10.5 truncates.
    /// </summary>
    public void AddResources(ResourceType type, int amt, bool spawnExplosion = false, Vector3 explosionPosition = default(Vector3))
    {
        //Increase by production modifer on resource
        amt = (int)(amt*(1+ResourceProductionModifiers[type])*(1 + GetIncreaseFromBuff(type)));

        // Only gold, crystal, wood and gem can be doubled, each by its own purchase flag, so the
        // 15 gold above becomes 30; food and ore never are.
        if (type == ResourceType.Gold && goldMultiplier)//Gold Multiplier
        { 
            amt *= 2;
        }
        else if (type == ResourceType.Crystal && crystalMultiplier)//Crystal Multiplier
        {
            amt *= 2;
        }
        else if (type == ResourceType.Wood && woodMultiplier)//Wood Multiplier
        {
            amt *= 2;
        }
        else if (type == ResourceType.Gem && gemMultiplier)//Gem Multiplier
        {
            amt *= 2;
        }

        // The same final amount goes to the local total and to the server manager, keeping the two
        // in step.
        CurrentResources[type] += amt;
        ApplicationManager.instance.serverManager.AddResources(type, amt);

        //Spawn Resource Explosions
        if (spawnExplosion)
            ApplicationManager.instance.gameManager.uiManager.SpawnResourceExplosion(ResourceExplosions[type], explosionPosition, null);
    }

    public void RemoveResources(ResourceType type, int amt)
    {
        // Subtracts with no lower bound, so the total goes negative if amt exceeds it; CanAfford
        // is the check for that case.
        CurrentResources[type] -= amt;
        ApplicationManager.instance.serverManager.RemoveResources(type, amt);
    }

    public bool CanAfford(PriceData price, int level = 0)
    {
        Dictionary<ResourceType, int> priceDictionary = price.GetPrices(level);
        foreach (ResourceType type in priceDictionary.Keys)
        {
            // Fails on the first shortfall for the given level's prices; an empty price is always
            // affordable.
            if (CurrentResources[type] < priceDictionary[type]) return false; 
        }
        return true;

    }

    // Update is called once per frame
    void Update()
    {
        // The labels are refreshed every frame from the totals, so changes made anywhere show up
        // without an explicit UI call.
        GoldText.text = UIManager.abbreviate(CurrentResources[ResourceType.Gold]);
        FoodText.text = UIManager.abbreviate(CurrentResources[ResourceType.Food]);
        WoodText.text = UIManager.abbreviate(CurrentResources[ResourceType.Wood]);
        OreText.text = UIManager.abbreviate(CurrentResources[ResourceType.Ore]);
        GemText.text = UIManager.abbreviate(CurrentResources[ResourceType.Gem]);
        CrystalText.text = UIManager.abbreviate(CurrentResources[ResourceType.Crystal]);
    }
}
