// The Game scene's item catalogue: every slot in tiers 1 to 4 (ItemManager's tiers), the weapon, helm and chest of
// each tier in CharacterClass order (a hero's starter gear is entry "class" of tier 1), and the affixes they roll.
using System.Collections.Generic;
using UnityEngine;

public static partial class GameContent
{
    /// <summary>
    /// Fills the quality colours and both affix lists before the item loop, because every item
    /// built below reads items.prefixList and items.suffixList.
    /// </summary>
    public static void Items(ItemManager items)
    {
        items.QualityColors = new List<Color>();
        // Ten colours for qualities 1 to 10, stored from index 0. Quality 1 is a tenth of the way
        // from white to yellow, and quality 10 is pure yellow.
        for (int q = 1; q <= 10; q++) items.QualityColors.Add(Color.Lerp(Color.white, Color.yellow, q / 10f));
        // Each affix asset is named after its stat, because Affix uses stat.ToString(). Every stat
        // appears once across both lists, so no two affix assets share a name. The two numbers are
        // the minimum and maximum roll.
        items.prefixList = new List<AffixStatData>
        {
            Affix(AffixStat.physicalDmg, PrefixOrSuffix.prefix, "damage", 1, 3),
            Affix(AffixStat.health, PrefixOrSuffix.prefix, "health", 2, 6),
            Affix(AffixStat.strength, PrefixOrSuffix.prefix, "strength", 1, 2),
            Affix(AffixStat.dexterity, PrefixOrSuffix.prefix, "dexterity", 1, 2),
            Affix(AffixStat.intelligence, PrefixOrSuffix.prefix, "intelligence", 1, 2),
        };
        items.suffixList = new List<AffixStatData>
        {
            Affix(AffixStat.physicalResist, PrefixOrSuffix.suffix, "physical_resist", 1, 2),
            Affix(AffixStat.fireResist, PrefixOrSuffix.suffix, "fire_resist", 1, 2),
            Affix(AffixStat.mana, PrefixOrSuffix.suffix, "mana", 2, 6),
            Affix(AffixStat.incCritChance, PrefixOrSuffix.suffix, "crit_chance", 1, 3),
        };
        // No implicit affixes exist, so this list is empty but not null.
        items.implixitList = new List<AffixStatData>();

        // Slot, words and base stats per class (warrior, archer, mage), in the bucket order the starter gear uses.
        var gear = new (ItemSlot slot, string[] words, int damage, int defense)[]
        {
            (ItemSlot.Weapon, new[] { "sword", "bow", "staff" }, 3, 0),
            (ItemSlot.Helm, new[] { "helm", "hood", "hat" }, 0, 2),
            (ItemSlot.Chest, new[] { "plate", "vest", "robe" }, 0, 3),
            (ItemSlot.Ring1, new[] { "ring" }, 1, 1),
        };
        items.ItemList = new List<ItemData>();
        // Loops by tier, then slot, then class word. Each tier adds 10 items (3 weapons, 3 helms,
        // 3 chests and 1 ring), so the list holds 40. For example, tier 2's staff sits at index 10
        // + 2 = 12.
        for (int tier = 1; tier <= 4; tier++)
            foreach (var g in gear)
                for (int i = 0; i < g.words.Length; i++)
                {
                    // Asset names join the tier and the word, as in "T2staff", so names are unique
                    // within the catalogue.
                    var item = Asset<ItemData>("T" + tier + g.words[i]);
                    item.slot = g.slot;
                    item.itemTier = tier;
                    item.itemName = g.words[i];
                    item.itemNameWords = new[] { g.words[i] };
                    // Only weapons get a type: the class index plus one, so sword, bow and staff
                    // cast to WeaponType 1, 2 and 3. Helms, chests and rings are None.
                    item.weaponType = g.slot == ItemSlot.Weapon ? (WeaponType)(i + 1) : WeaponType.None;
                    // Base stats grow linearly with tier. A tier 3 sword has 3 × 3 = 9 damage and
                    // 0 defense; a tier 4 ring has 4 damage and 4 defense.
                    item.BaseDamage = g.damage * tier;
                    item.BaseDefense = g.defense * tier;
                    item.icon = new Sprite();
                    // Every item holds the manager's list objects themselves, not copies, so
                    // changing either list changes the affix pool of all 40 items.
                    item.possiblePrefixes = items.prefixList;
                    item.possibleSuffixes = items.suffixList;
                    items.ItemList.Add(item);
                }
    }

    /// <summary>
    /// Builds one affix asset named by its stat, with a single word and a minimum and maximum roll.
    /// </summary>
    static AffixStatData Affix(AffixStat stat, PrefixOrSuffix place, string word, int min, int max)
    {
        var data = Asset<AffixStatData>(stat.ToString());
        data.affixStat = stat;
        data.prefixSuffix = place;
        data.words = new[] { word };
        data.minRoll = min;
        data.maxRoll = max;
        return data;
    }
}
