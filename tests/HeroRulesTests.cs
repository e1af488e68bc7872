// Issue 3: a hero's stats, points, levels and equipment; damage both ways; prices by level.
using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using Xunit;

public class HeroRulesTests
{
    [Fact]
    public void Stats_ComeFromAttributesItemsTalentsAndAdRewards()
    {
        // game: true gives the rig a running game, and using disposes the rig when the test ends.
        using var rig = new Rig(game: true);
        Character hero = rig.Hero(15, CharacterClass.Warrior, (CharacterAttribute.Strength, 10), (CharacterAttribute.Dexterity, 4), (CharacterAttribute.Agility, 4));
        // Two PhysicalDamage levels give the 1.2 talent factor in Offense.
        hero.IncreaseTalentLevel(Talent.PhysicalDamage);
        hero.IncreaseTalentLevel(Talent.PhysicalDamage);
        // The weapon's affixes give +5 physical damage, +50% physical damage (the 1.5) and +5
        // strength; the helm's give +20 health, +50% health and +20% strength (the 1.2 on
        // Strength).
        hero.EquipItem(Rig.Item(Rig.Template(ItemSlot.Weapon, tier: 2, damage: 5), 3,
            (AffixStat.physicalDmg, 5), (AffixStat.incPhysicalDmg, 50), (AffixStat.strength, 5)), true);
        hero.EquipItem(Rig.Item(Rig.Template(ItemSlot.Helm), 1, (AffixStat.health, 20), (AffixStat.incHealth, 50), (AffixStat.incStrength, 20)), true);
        CharacterData d = hero.characterData;

        Assert.Equal(18, d.Strength);                 // (10 + 5) * 1.2
        Assert.Equal(474, d.TotalHealth);             // (100 + 14² + 20) * 1.5
        Assert.Equal(54f, d.Offense, 3);              // (1 + 24 weapon + 5) * 1.5 * 1.2 talents
        Assert.Equal(0.08f, d.CritChance, 5);         // 5% * (1 + 4 dex * 0.15)
        Assert.Equal(0.7f, d.Speed, 5);               // (1 + 4 agility / 10) / 2
        Assert.Equal(1, d.attributePoints);           // 14 levels + 5 - 18 spent
        Assert.Equal(6, d.TalentPointsByType(TalentType.Strength));

        // Unlocking the ad reward doesn't change the stats by itself; CalculateStats has to run
        // again. After it, Offense is 54 × 1.1 = 59.4.
        rig.Game.adManager.unlockedAdRewards[PermanentAdRewards.damageIncrease1] = true;
        d.CalculateStats();
        Assert.Equal(59.4f, d.Offense, 3);
    }

    [Fact]
    public void TalentPoints_CostTheirTier_ComeBackOnReset_AndTheServerKeepsThem()
    {
        using var rig = new Rig(game: true);
        // At level 3 the points are (3 − 1) + 5 − 5 spent = 2, and the warrior starts with 5
        // strength talent points.
        Character hero = rig.Hero(3, CharacterClass.Warrior, (CharacterAttribute.Strength, 2), (CharacterAttribute.Endurance, 3));
        CharacterData d = hero.characterData;
        Assert.Equal((2, 5), (d.attributePoints, d.strTalentPoints));

        // Health and HealthPerTap take all five strength points, and the warrior never had
        // dexterity points.
        hero.IncreaseTalentLevel(Talent.Health);
        hero.IncreaseTalentLevel(Talent.HealthPerTap);
        Assert.Equal((0, 0), (d.strTalentPoints, d.TalentPointsByType(TalentType.Dexterity)));
        // One more Strength level uses an attribute point and gives one strength talent point: (2,
        // 0) becomes (1, 1).
        hero.IncreaseAttributeLevel(CharacterAttribute.Strength);
        Assert.Equal((1, 1), (d.attributePoints, d.strTalentPoints));
        // The save's single character mirrors every change: talent levels at the talent's index
        // and Strength now at 3.
        CharacterSaveData saved = rig.Save.CharacterData.Single();
        Assert.Equal((1, 1), (saved.talentLevels[(int)Talent.Health], saved.talentLevels[(int)Talent.HealthPerTap]));
        Assert.Equal(3, saved.attributeLevels[(int)CharacterAttribute.Strength]);

        // The reset returns the five spent points on top of the one held, making 6, and the saved
        // talent levels all go to zero.
        hero.ResetTalents();
        Assert.Equal(6, d.strTalentPoints);
        Assert.All(rig.Save.CharacterData.Single().talentLevels, level => Assert.Equal(0, level));
    }

    [Fact]
    public void Experience_LevelsUpEveryTenTimesLevelSquared_PaidInFood()
    {
        using var rig = new Rig(game: true);
        // Experience is paid in food, so the rig gives 100 first.
        rig.Give(ResourceType.Food, 100);
        Character hero = rig.Hero();
        Assert.Equal(10, hero.experienceRequiredThisLevel);

        // 10 experience finishes level 1 exactly and leaves 0 over.
        hero.AddExperience(10);
        Assert.Equal((2, 0, 40), (hero.characterData.Level, hero.characterData.experience, hero.experienceRequiredThisLevel));
        // Of 50 more, 40 finish level 2 and 10 carry into level 3.
        hero.AddExperience(50);
        Assert.Equal((3, 10, 80), (hero.characterData.Level, hero.characterData.experience, hero.experienceRequiredThisLevel));

        // Food goes from 100 to 40 after 60 experience, and the save's currency2 matches it.
        Assert.Equal(40, rig.Game.resourceManager.CurrentResources[ResourceType.Food]);
        Assert.Equal(40, rig.Save.playerSaveData.currency2);
        Assert.Equal(3, rig.Save.CharacterData.Single().level);
    }

    [Fact]
    public void Equipping_RefusesUnmetLevelStrengthAndClassWeapon_AndWornItemsCountOnlyWhenMet()
    {
        using var rig = new Rig(game: true);
        Character novice = rig.Hero(1, CharacterClass.Warrior, (CharacterAttribute.Strength, 5));
        Character veteran = rig.Hero(15, CharacterClass.Warrior, (CharacterAttribute.Strength, 5));
        ItemData chest = Rig.Item(Rig.Template(ItemSlot.Chest, tier: 2, defense: 5));
        ItemData sword = Rig.Item(Rig.Template(ItemSlot.Weapon, tier: 2, damage: 3, weapon: WeaponType.Sword, strRequirement: 2));
        ItemData bow = Rig.Item(Rig.Template(ItemSlot.Weapon, weapon: WeaponType.Bow));
        string reason;

        // The tier 2 chest needs level 15, so the refusal reason ends with that level.
        Assert.False(novice.CanEquipItem(chest, out reason));
        Assert.EndsWith(" 15", reason);
        Assert.True(veteran.CanEquipItem(chest, out reason));
        // The veteran's 5 strength is short of the 6 needed.
        Assert.False(veteran.CanEquipItem(sword, out reason));   // 2 × (tier 2 - 1) × 3 = 6 strength
        Assert.Contains(": 6 ", reason);
        // A warrior may take the bow, but with the third argument true the class's weapon type is
        // checked and the bow is refused.
        Assert.True(veteran.CanEquipItem(bow, out reason));
        Assert.False(veteran.CanEquipItem(bow, out reason, true));

        // EquipItem with true puts on the chest the novice can't use, but disabled, so it adds no
        // defense.
        novice.EquipItem(chest, true);
        Assert.Equal((false, 0f), (chest.isEnabled, novice.characterData.Defense));
        rig.Give(ResourceType.Food, 20000);
        novice.AddExperience(20000);
        // Once the level is met, the worn chest turns enabled and its defense counts.
        Assert.Equal(15, novice.characterData.Level);             // the cap with no bed upgrades
        Assert.Equal((true, 20f), (chest.isEnabled, novice.characterData.Defense));

        ItemData ring1 = Rig.Item(Rig.Template(ItemSlot.Ring1)), ring2 = Rig.Item(Rig.Template(ItemSlot.Ring1)), ring3 = Rig.Item(Rig.Template(ItemSlot.Ring1));
        // With Ring1 taken, the second ring goes to Ring2; a third ring replaces the one in Ring1,
        // and the first ring leaves the worn list.
        novice.EquipItem(ring1, true);
        novice.EquipItem(ring2, true);
        Assert.Same(ring2, novice.GetEquippedItem(ItemSlot.Ring2));
        novice.EquipItem(ring3, true);
        Assert.Same(ring3, novice.GetEquippedItem(ItemSlot.Ring1));
        Assert.Equal(new[] { chest, ring2, ring3 }, novice.characterData.equippedItems);
    }

    static Creature Creature(float defense = 0, params (ElementType, float)[] resists)
    {
        // Every element gets a zero entry for stacks and resists before the given resists are set,
        // so each element has an entry when a hit reads it.
        CreatureData data = ScriptableObject.CreateInstance<CreatureData>();
        data.Level = 1;
        data.Health = data.TotalHealth;
        data.CurrentDefense = defense;
        foreach (ElementType element in Enum.GetValues(typeof(ElementType)))
        {
            data.AilmentStacks[element] = 0;
            data.Resists[element] = 0;
        }
        foreach ((ElementType element, float resist) in resists) data.Resists[element] = resist;
        Creature creature = new GameObject("Creature").AddComponent<Creature>();
        creature.creatureData = data;
        return creature;
    }

    static DamagingHit Hit(Character character, Creature creature, params (ElementType, float)[] damage)
    {
        // The hit holds one amount per element; ToDictionary throws if the same element is given
        // twice.
        return new DamagingHit(damage.ToDictionary(d => d.Item1, d => d.Item2)) { character = character, creature = creature };
    }

    [Fact]
    public void HitsOnACreature_AreCutByDefenseAndResists_RaisedByCritsStacksAndHealth()
    {
        using var rig = new Rig(game: true);
        Character hero = rig.Hero();
        Creature target = Creature(20, (ElementType.Fire, 5), (ElementType.Water, 20));

        DamagingHit mixed = Hit(hero, target, (ElementType.Physical, 100), (ElementType.Fire, 100));
        Assert.Equal(100, mixed.TotalDamage(true));                       // 100 / (1 + 20 × 5%) + 100 × 50%
        // Physical becomes the hit's primary element, and the creature gains one physical ailment
        // stack from it.
        Assert.Equal(ElementType.Physical, mixed.primaryElement);
        Assert.Equal(1, target.creatureData.AilmentStacks[ElementType.Physical]);

        target.creatureData.AilmentStacks[ElementType.Fire] = 3;
        Assert.Equal(65, Hit(hero, target, (ElementType.Fire, 100)).TotalDamage(true));
        // The fire hit adds a fourth fire stack to the three set before it.
        Assert.Equal(4, target.creatureData.AilmentStacks[ElementType.Fire]);
        Assert.Equal(5, Hit(hero, target, (ElementType.Water, 100)).TotalDamage(true));      // resist caps at 95%
        Assert.Equal(5, Hit(hero, Creature(400), (ElementType.Physical, 100)).TotalDamage(true)); // 4.76, but 5% at least
        target.creatureData.Health = 24;                                                         // of 30
        Assert.Equal(130, Hit(hero, target, (ElementType.Electric, 100)).TotalDamage(true));

        // The toxic hit deals its 10 in full and also lowers the creature's defense.
        Assert.Equal(10, Hit(hero, target, (ElementType.Toxic, 10)).TotalDamage(true));
        Assert.Equal(0f, target.creatureData.CurrentDefense);              // 20 - 5 × 10, not below 0
        DamagingHit crit = Hit(hero, target, (ElementType.Physical, 100));
        // With defense now 0 a plain physical 100 deals 100, and marking the hit a crit makes it
        // 150.
        crit.isCrit = true;
        Assert.Equal(150, crit.TotalDamage(true));
        hero.characterData.CritChance = 0.5f;                              // rolls in one frame still differ
        // At a 50% chance, 40 rolls must give both outcomes.
        Assert.Equal(2, Enumerable.Range(0, 40).Select(_ => hero.characterData.GetIsCrit()).Distinct().Count());

        rig.Game.playerManager.damageMultiplier = true;
        // The player manager's damageMultiplier makes the same plain hit 150 instead of 100.
        Assert.Equal(150, Hit(hero, target, (ElementType.Physical, 100)).TotalDamage(true));
        rig.Game.creatureManager.godMode = true;
        // In god mode the hit deals 999999999, whatever its amount.
        Assert.Equal(999999999, Hit(hero, target, (ElementType.Physical, 1)).TotalDamage(true));
    }

    [Fact]
    public void HitsOnAHero_AreCutByDefenseResistAndEndurance_ButDealAtLeastOne()
    {
        using var rig = new Rig(game: true);
        Character hero = rig.Hero(1, CharacterClass.Warrior, (CharacterAttribute.Endurance, 50));
        hero.IncreaseTalentLevel(Talent.ElementalResist);
        hero.EquipItem(Rig.Item(Rig.Template(ItemSlot.Chest, defense: 5)), true);
        hero.EquipItem(Rig.Item(Rig.Template(ItemSlot.Helm), 1, (AffixStat.fireResist, 20)), true);

        // The result is cut down to a whole number: 110 / 1.1 / 1.5 = 66.7 gives 66, and 100 ×
        // 0.77 / 1.5 = 51.3 gives 51.
        Assert.Equal(66, Hit(hero, null, (ElementType.Physical, 110)).TotalDamage(false));   // 110 / 1.1 / 1.5
        Assert.Equal(51, Hit(hero, null, (ElementType.Fire, 100)).TotalDamage(false));       // 100 × (1 - 23%) / 1.5
        // A tiny hit still deals the minimum of one.
        Assert.Equal(1, Hit(hero, null, (ElementType.Physical, 0.01f)).TotalDamage(false));
        Creature attacker = Creature(20);                                                        // a toxic swing: 100 / 1.5, its defense kept
        Assert.Equal(66, Hit(hero, attacker, (ElementType.Toxic, 100)).TotalDamage(false));
        // A hero hit by a creature's toxic swing leaves that creature's defense at 20.
        Assert.Equal(20f, attacker.creatureData.CurrentDefense);
    }

    [Fact]
    public void Prices_GrowWithLevelByTheirExponent_AndChargingPaysThemToTheServer()
    {
        using var rig = new Rig(game: true);
        PriceData price = ScriptableObject.CreateInstance<PriceData>();
        // The four lists run in parallel, one place per resource: the base price, the amount per
        // level and the exponent.
        price.Resources = new List<ResourceType> { ResourceType.Gold, ResourceType.Wood, ResourceType.Ore };
        price.Prices = new List<int> { 10, 0, 0 };
        price.PricesPerLevel = new List<int> { 3, 2, 1 };
        price.PriceExponents = new List<float> { 2, 1, 3 };

        // At level 0 each price is just its base.
        Assert.Equal(new Dictionary<ResourceType, int> { { ResourceType.Gold, 10 }, { ResourceType.Wood, 0 }, { ResourceType.Ore, 0 } }, price.GetPrices(0));
        Assert.Equal(new Dictionary<ResourceType, int> { { ResourceType.Gold, 46 }, { ResourceType.Wood, 4 }, { ResourceType.Ore, 16 } }, price.GetPrices(2));

        rig.Give(ResourceType.Gold, 100);
        rig.Give(ResourceType.Wood, 10);
        rig.Give(ResourceType.Ore, 20);
        ResourceManager resources = rig.Game.resourceManager;
        Assert.True(resources.CanAfford(price, 2));
        // Charging level 2 takes 46 gold, 4 wood and 16 ore, leaving 54, 6 and 4. The save's
        // currency1, currency3 and currency4 hold the same numbers.
        price.ChargePrice(2);
        Assert.Equal((54, 6, 4), (resources.CurrentResources[ResourceType.Gold], resources.CurrentResources[ResourceType.Wood], resources.CurrentResources[ResourceType.Ore]));
        Assert.Equal((54, 6, 4), (rig.Save.playerSaveData.currency1, rig.Save.playerSaveData.currency3, rig.Save.playerSaveData.currency4));
        // The second charge fails on ore, since only 4 of the 16 needed is left.
        Assert.False(resources.CanAfford(price, 2));
        Assert.Empty(rig.Errors);
    }
}
