/*
 * Holds both an item definition and a rolled instance in one asset. init copies base stats from a
 * template and derives tier-based requirements. The computed properties give the display name and
 * the offense and defense, scaled by quality and tier. GetItemSaveData packs the rolled parts into
 * ItemSaveData, the serializable form that holds the base index, quality, name parts, crafted flag
 * and affix lists.
 */
using System.Collections.Generic;
using UnityEngine;

[CreateAssetMenu]
public class ItemData : ScriptableObject
{
    public string itemInstanceId;

    public string itemId;

    public int baseItemIndex;

    public int tieredSlotIndex;

    public ItemSlot slot;

    public Sprite icon;
    public Sprite sprite;

    public string itemName;

    public ItemType itemType;

    public WeaponType weaponType;

    public OffhandType offhandType;
    [Range(0, 10)]
    public int BaseDamage;
    [Range(0, 10)]
    public int BaseDefense;

    public List<AffixStatData> implicitMods = new List<AffixStatData>();
    public List<AffixStatData> possiblePrefixes = new List<AffixStatData>();
    public List<AffixStatData> possibleSuffixes = new List<AffixStatData>();

    public List<AffixData> affixList = new List<AffixData>();
    public List<AffixData> implicitList = new List<AffixData>();


    public bool wasCrafted;

    [Range(1, 10)]
    public int Quality;

    [Range(1, 4)]
    public int itemTier = 1;

    public int LevelRequirement;

    public int STR_Requirement;
    public int DEX_Requirement;
    public int INT_Requirement;

    public string itemNameFormat = "{0}";
    public string[] itemNameWords;

    public string prefix = string.Empty;

    public string suffix = string.Empty;

    public bool isEnabled = true;

    public Dictionary<AffixStat, AffixData> implicits = new Dictionary<AffixStat, AffixData>();
    public Dictionary<AffixStat, AffixData> affixes = new Dictionary<AffixStat, AffixData>();


    public string fullName
    {
        // The prefix and suffix are added only when non-empty, so "Sharp", "Sword" and "Fire" give
        // "Sharp Sword of Fire".
        get
        {
            string name = itemName;

            if (prefix.Length > 0)
                name = prefix + " " + name;

            if (suffix.Length > 0)
                name = name + " of " + suffix;

            return name;
        }
    }

    public int Offense
    {
        get
        {
            // Quality adds 10% per point above 1 and tier scales quadratically, then the cast
            // truncates; BaseDamage 5, Quality 3 and tier 2 give 5 × 1.2 × 4 = 24.
            return (int)(BaseDamage * (1f + (Quality - 1) * 0.1f) * itemTier * itemTier);
        }
    }

    public int Defense
    {
        get
        {
            return (int)(BaseDefense * (1f + (Quality - 1) * 0.1f) * itemTier * itemTier);
        }
    }

    /// <summary>
    /// Copies the base fields from the template but leaves Quality, the affix lists, prefix,
    /// suffix, wasCrafted and the ids as they are.
    /// </summary>
    public void init(ItemData baseItem)
    {
        tieredSlotIndex = baseItem.tieredSlotIndex;
        baseItemIndex = baseItem.baseItemIndex;
        itemName = baseItem.itemName;
        slot = baseItem.slot;
        BaseDamage = baseItem.BaseDamage;
        BaseDefense = baseItem.BaseDefense;
        icon = baseItem.icon;
        sprite = baseItem.sprite;
        weaponType = baseItem.weaponType;
        offhandType = baseItem.offhandType;
        itemTier = baseItem.itemTier;
        itemNameWords = baseItem.itemNameWords;
        itemNameFormat = baseItem.itemNameFormat;




        // These formulas use the BaseDamage and BaseDefense copied just above, so the order
        // matters. A tier 1 item needs level 0 and no stats. Each attribute requirement is the
        // template's value × (tier − 1) × (BaseDamage + BaseDefense); for example, at tier 3 with
        // damage 4 and defense 2, a template value of 1 gives 1 × 2 × 6 = 12.
        LevelRequirement = (itemTier - 1) * 15;
        STR_Requirement = baseItem.STR_Requirement * (itemTier - 1) * (BaseDamage + BaseDefense);
        DEX_Requirement = baseItem.DEX_Requirement * (itemTier - 1) * (BaseDamage + BaseDefense);
        INT_Requirement = baseItem.INT_Requirement * (itemTier - 1) * (BaseDamage + BaseDefense);

        itemType = baseItem.itemType;

        isEnabled = true;
    }

    public ItemSaveData GetItemSaveData()
    {
        ItemSaveData data = new ItemSaveData();

        data.baseItemIndex = baseItemIndex;

        data.Quality = Quality;

        data.prefix = prefix;

        data.suffix = suffix;

        data.wasCrafted = wasCrafted;

        // Fresh lists are filled from affixList and implicitList in order, with each affix
        // converted by its own GetAffixSaveData.
        data.affixes = new List<AffixSaveData>();
        
        foreach (AffixData a in affixList)
            data.affixes.Add(a.GetAffixSaveData());

        data.implicits = new List<AffixSaveData>();

        foreach (AffixData a in implicitList)
            data.implicits.Add(a.GetAffixSaveData());

        return data;
    }
}

[System.Serializable]
public class ItemSaveData
{
    public int baseItemIndex;
    public int tieredSlotIndex;

    public bool wasCrafted;
    public int Quality;
    public List<AffixSaveData> implicits = new List<AffixSaveData>();
    public List<AffixSaveData> affixes = new List<AffixSaveData>();
    public string prefix = string.Empty;
    public string suffix = string.Empty;
}
