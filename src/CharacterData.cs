/*
 * Holds a player character's saved progress and turns it into derived combat numbers. GetSaveData
 * and LoadSaveData map the enum-keyed dictionaries to and from lists ordered by enum index, so
 * enum values must stay numbered from 0 upward. CalculateStats reads the get-prefixed properties,
 * which combine attributes, talents, enabled equipped items' affixes, active buffs and global
 * managers, and stores the results in public fields that GetWeaponStrike, GetIsCrit,
 * TalentPointsByType and several getters read back. The talent, attribute, ability and modifier
 * methods each call CalculateStats again; LoadSaveData does not, so it must be called after
 * loading.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;

public class CharacterData
{
    /// <summary>
    /// Bonus per talent level for damage talents, and the size of the ad-reward damage bonus; two
    /// levels of a damage talent give a multiplier of 1.2.
    /// </summary>
    private const float DAMAGE_STEP = 0.1f;
    
    //save data
    public string characterId;
    /// <summary>
    /// Backing field for characterName; when it is null or empty the property builds a default name
    /// instead.
    /// </summary>
    string myCharName;
    public int Level;
    public int experience;
    public int strTalentPoints;
    public int dexTalentPoints;
    public int intTalentPoints;
    public int attributePoints;
    public CharacterClass characterClass;
    public int rests;
    /// <summary>
    /// Kept alongside equippedItems, but the stat calculations below read only equippedItems.
    /// </summary>
    public Dictionary<ItemSlot, ItemData> equippedBySlot = new Dictionary<ItemSlot, ItemData> ();
    public List<ItemData> equippedItems;
    public List<SaveLocationData> locationData;
    /// <summary>
    /// Must hold an entry for every Talent value, since the talent-point and stat getters index it
    /// directly and a missing key throws.
    /// </summary>
    public Dictionary<Talent, int> talents;

    /// <summary>
    /// Each value is the number of points spent on that attribute; getAttributePoints subtracts
    /// their sum from the points earned by level.
    /// </summary>
    public Dictionary<CharacterAttribute, int> attributes;
    public Dictionary<Ability, int> abilityLevels;
    public Dictionary<Ability, int> abilityExperience;
    public Dictionary<CottageCharacterIncrementor.CottageIncrementorType, int> cottageLevels;
    public string birthDate;
    public int currentLocation;
    public int fightIndex;
    public Ability CurrentAbility;
    public int portraitIndex;
    public int gotFreeItem;
    public int cottageLocation;
    public int equippedAbilityIndex;
    public bool AutoCast;
    /// <summary>
    /// Added to the physical part of GetWeaponStrike when tap damage is included.
    /// </summary>
    public float CurrentTapDamage;
    //end save data

    public int TotalHealth, TotalMana, Strength, Endurance, Dexterity, Agility, Intelligence, Wisdom;
    /// <summary>
    /// Cached results of CalculateStats; they stay stale until it runs again after a change.
    /// </summary>
    public float Offense, Defense, ManaPerTap, ManaRegen, HealthPerTap, HealthRegen, HealthSteal, DamagePerTap, Speed, DodgeChance, BlockChance, CritChance, CritDamage;

    /// <summary>
    /// Exponent on (Level - 1) in the base health curve.
    /// </summary>
    private int levelingScale = 2;
    public List<CharacterModifier> stateModifiers = new List<CharacterModifier> ();
    /// <summary>
    /// Buff values are fractions added to 1 in the stat formulas, so 0.25 means +25%.
    /// </summary>
    public Dictionary<AffixStat, float> ActiveBuffs = new Dictionary<AffixStat, float> ();
    /// <summary>
    /// Current Health in units.
    /// </summary>
    public float Health = 100;
    /// <summary>
    /// Current Mana in units.
    /// </summary>
    public float Mana = 100;

    public CharacterData ()
    {
        
    }

    /// <summary>
    /// Builds the serializable form by walking each enum from 0 to its count, so every dictionary
    /// must already have a key for every value or the indexer throws.
    /// </summary>
    public CharacterSaveData GetSaveData ()
    {
        CharacterSaveData data = new CharacterSaveData ();
        data.characterId = characterId;
        data.characterName = characterName;
        data.level = Level;
        data.fightIndex = fightIndex;
        data.portraitIndex = portraitIndex;
        data.gotFreeItem = gotFreeItem;
        data.cottageLocation = cottageLocation;
        data.characterClass = (int)characterClass;
        data.equippedAbilityIndex = equippedAbilityIndex;

        // GetLength(0) on the enum value array is just the number of Talent values.
        int talentsCount = Enum.GetValues (typeof(Talent)).GetLength (0);
        data.talentLevels = new List<int> ();
        for (int i = 0; i < talentsCount; i++) {
            data.talentLevels.Add (talents [(Talent)i]);
        }
        int attributeCount = Enum.GetValues (typeof(CharacterAttribute)).GetLength (0);
        data.attributeLevels = new List<int> ();
        for (int i = 0; i < attributeCount; i++) {
            data.attributeLevels.Add (attributes [(CharacterAttribute)i]);
        }
        int abilityCount = Enum.GetValues (typeof(Ability)).GetLength (0);
        data.abilityLevels = new List<int> ();
        for (int i = 0; i < abilityCount; i++) {
            data.abilityLevels.Add (abilityLevels [(Ability)i]);
        }
        data.abilityExperience = new List<int> ();
        for (int i = 0; i < abilityCount; i++) {
            data.abilityExperience.Add (abilityExperience [(Ability)i]);
        }
        // The list length follows the UpgradeType count, and any cottage slot without an entry is
        // written as 0 instead of throwing.
        int upgradeCount = Enum.GetValues (typeof(UpgradeType)).GetLength (0);
        data.cottageLevels = new List<int> ();
        for (int i = 0; i < upgradeCount; i++) {
            if (cottageLevels.ContainsKey ((CottageCharacterIncrementor.CottageIncrementorType)i)) {
                data.cottageLevels.Add (cottageLevels [(CottageCharacterIncrementor.CottageIncrementorType)i]);
            } else {
                data.cottageLevels.Add (0);
            }
        }
        data.birthDate = birthDate;
        return data;
    }

    /// <summary>
    /// Restores saved values but leaves every cached stat field untouched; CalculateStats has to
    /// run afterwards.
    /// </summary>
    public void LoadSaveData (CharacterSaveData data)
    {
        characterId = data.characterId;
        Level = data.level;
        fightIndex = data.fightIndex;
        portraitIndex = data.portraitIndex;
        // Goes through the characterName setter, so an empty saved name falls back to the default
        // name on read.
        characterName = data.characterName;
        gotFreeItem = data.gotFreeItem;
        cottageLocation = data.cottageLocation;
        birthDate = data.birthDate;
        equippedAbilityIndex = data.equippedAbilityIndex;


        // The saved int is cast straight back to the enum, so the numbering must match when the
        // save was made.
        characterClass = (CharacterClass)data.characterClass;

        // Starts with no gear, so every stat getter ignores equipment until items are added to
        // this list again.
        equippedItems = new List<ItemData> ();
        talents = new Dictionary<Talent, int> ();
        // Only talents present in the save get entries; a talent added to the enum later is
        // missing and its getters would throw.
        for (int i = 0; i < data.talentLevels.Count; i++) {
            talents [(Talent)i] = data.talentLevels [i];
        }

        attributes = new Dictionary<CharacterAttribute, int> ();
        for (int i = 0; i < data.attributeLevels.Count; i++) {
            attributes [(CharacterAttribute)i] = data.attributeLevels [i];
        }

        abilityLevels = new Dictionary<Ability, int> ();

        // An ability added after the save was made starts at 0.
        int abilityCount = Enum.GetValues (typeof(Ability)).GetLength (0);
        for (int i = 0; i < abilityCount; i++) {
            abilityLevels [(Ability)i] = i < data.abilityLevels.Count ? data.abilityLevels [i] : 0;
        }

        abilityExperience = new Dictionary<Ability, int> ();
        for (int i = 0; i < abilityCount; i++) {
            abilityExperience [(Ability)i] = i < data.abilityExperience.Count ? data.abilityExperience [i] : 0;
        }

        // Only the saved cottage slots are filled; MaxLevel throws if the Bed entry is absent.
        cottageLevels = new Dictionary<CottageCharacterIncrementor.CottageIncrementorType, int> ();
        for (int i = 0; i < data.cottageLevels.Count; i++) {
            if (data.cottageLevels.Count > i) {
                cottageLevels [(CottageCharacterIncrementor.CottageIncrementorType)i] = data.cottageLevels [i];
            } else {
                cottageLevels [(CottageCharacterIncrementor.CottageIncrementorType)i] = 0;
            }
        }
    }

    /// <summary>
    /// Order matters: TotalHealth, TotalMana, Dexterity and Agility are written before
    /// HealthPerTap, ManaRegen, CritChance and Speed, because those getters read the freshly cached
    /// fields rather than recomputing them.
    /// </summary>
    public void CalculateStats ()
    {
        TotalHealth = getTotalHealth;
        TotalMana = getTotalMana;
        Strength = getStrength;
        Endurance = getEndurance;
        Wisdom = getWisdom;
        Intelligence = getIntelligence;
        Dexterity = getDexterity;
        Agility = getAgility;

        Offense = getOffense;
        Defense = getDefense;
        HealthPerTap = getHealthPerTap;
        ManaPerTap = getManaPerTap;
        HealthRegen = getHealthRegen;
        ManaRegen = getManaRegen;
        DamagePerTap = getDamagePerTap;
        HealthSteal = getHealthSteal;
        Speed = getSpeed;

        BlockChance = getBlockChance;
        DodgeChance = getDodgeChance;
        CritChance = getCritChance;
        CritDamage = getCritDamage;

        // The point pools depend only on attributes, talents and Level, so their place at the end
        // does not affect them.
        attributePoints = getAttributePoints;
        strTalentPoints = getStrengthTalentPoints;
        intTalentPoints = getIntelligenceTalentPoints;
        dexTalentPoints = getDexterityTalentPoints;
    }

    #region Cosmetic
    public string characterName {
        get {
            if (!string.IsNullOrEmpty (myCharName)) {
                return myCharName;
            }
            // With no stored name, fightIndex 0 gives "Character 1".
            return string.Format ("Character {0}", (fightIndex + 1).ToString ());
        }
        set {
            myCharName = value;
        }
    }
    #endregion

    #region Talents
    /// <summary>
    /// Strength pool is Strength plus Endurance attribute points minus talent costs rising 1, 2, 3
    /// and 4 per level; with 3 and 2 points and one level each in HealthPerTap and PhysicalDamage
    /// it is 5 - 1 - 2 = 2, and nothing stops it going negative.
    /// </summary>
    public int getStrengthTalentPoints {
        get {
            int strPoints = attributes [CharacterAttribute.Strength] + attributes [CharacterAttribute.Endurance];
            strPoints -= talents [Talent.HealthPerTap] + 2 * talents [Talent.PhysicalDamage] + 3 * talents [Talent.PhysicalResist] + 4 * talents [Talent.Health];
            return strPoints;
        }
    }

    /// <summary>
    /// Same scheme over Dexterity and Agility, with DamagePerTap, ToxicDamage, DodgeChance and
    /// Speed costing 1, 2, 3 and 4 points per level.
    /// </summary>
    public int getDexterityTalentPoints {
        get {
            int dexPoints = attributes [CharacterAttribute.Dexterity] + attributes [CharacterAttribute.Agility];
            dexPoints -= talents [Talent.DamagePerTap] + 2 * talents [Talent.ToxicDamage] + 3 * talents [Talent.DodgeChance] + 4 * talents [Talent.Speed];
            return dexPoints;
        }
    }

    /// <summary>
    /// Same scheme over Intelligence and Wisdom, with ManaPerTap, ElementalDamage, ElementalResist
    /// and CritDamage costing 1, 2, 3 and 4.
    /// </summary>
    public int getIntelligenceTalentPoints {
        get {
            int intPoints = attributes [CharacterAttribute.Intelligence] + attributes [CharacterAttribute.Wisdom];
            intPoints -= talents [Talent.ManaPerTap] + 2 * talents [Talent.ElementalDamage] + 3 * talents [Talent.ElementalResist] + 4 * talents [Talent.CritDamage];
            return intPoints;
        }
    }

    /// <summary>
    /// Reads the cached pool fields, so the answer is current only after CalculateStats; any type
    /// other than Dexterity or Intelligence falls to the strength pool.
    /// </summary>
    public int TalentPointsByType (TalentType type)
    {
        switch (type) {
        case TalentType.Dexterity:
            return dexTalentPoints;
        case TalentType.Intelligence:
            return intTalentPoints;
        default:
            return strTalentPoints;
        }
    }

    public int talentPoints {
        get {
            return strTalentPoints + intTalentPoints + dexTalentPoints;
        }
    }
    #endregion

    #region Attributes
    /// <summary>
    /// Five starting points plus one per level after the first, minus all spent attribute points:
    /// Level 10 with 8 spent leaves 14 - 8 = 6, and over-spending yields a negative result.
    /// </summary>
    public int getAttributePoints {
        get {
            int unspentPoints = Level - 1 + 5;
            foreach (CharacterAttribute attrib in attributes.Keys) {
                unspentPoints -= attributes [attrib];
            }
            return unspentPoints;
        }
    }
    #endregion

    #region Leveling
    public int MaxLevel {
        get {
            // Each Bed level adds 15 levels of cap: Bed 0 gives 15, Bed 2 gives 45.
            return (cottageLevels [CottageCharacterIncrementor.CottageIncrementorType.Bed] + 1) * 15;
        }
    }
    #endregion

    #region StatCalcs
    public int getTotalHealth {
        get {
            // Level 11 gives 100 + 10² = 200 before equipment; the int cast then truncates the
            // equipment result.
            float baseValue = 100 + Mathf.Pow (Level - 1, levelingScale);
            return (int)CalculateStatFromEquipment (baseValue, AffixStat.health, AffixStat.incHealth);
        }
    }

    public int getTotalMana {
        get {
            float baseValue = 100;
            return (int)CalculateStatFromEquipment (baseValue, AffixStat.mana, AffixStat.incMana);
        }
    }

    public int getStrength {
        get {
            return (int)CalculateStatFromEquipment (attributes [CharacterAttribute.Strength], AffixStat.strength, AffixStat.incStrength);
        }
    }

    public int getEndurance {
        get {
            return (int)CalculateStatFromEquipment (attributes [CharacterAttribute.Endurance], AffixStat.endurance, AffixStat.incEndurance);
        }
    }

    public int getDexterity {
        get {
            return (int)CalculateStatFromEquipment (attributes [CharacterAttribute.Dexterity], AffixStat.dexterity, AffixStat.incDexterity);
        }
    }

    public int getAgility {
        get {
            return (int)CalculateStatFromEquipment (attributes [CharacterAttribute.Agility], AffixStat.agility, AffixStat.incAgility);
        }
    }

    public int getIntelligence {
        get {
            return (int)CalculateStatFromEquipment (attributes [CharacterAttribute.Intelligence], AffixStat.intelligence, AffixStat.incIntelligence);
        }
    }

    public int getWisdom {
        get {
            return (int)CalculateStatFromEquipment (attributes [CharacterAttribute.Wisdom], AffixStat.wisdom, AffixStat.incWisdom);
        }
    }

    /// <summary>
    /// Starts at 1 plus every enabled item's Offense, adds flat physical affixes, then multiplies
    /// independent bonuses: base 11, flat 4, 50% increased and two talent levels give 15 × 1.5 ×
    /// 1.2 = 27.
    /// </summary>
    public float getOffense {
        get {
            float baseValue = 1;
            foreach (ItemData itm in equippedItems) {
                if (itm.isEnabled) {
                    baseValue += itm.Offense;
                }
            }
            float flatMod = GetFlatStatFromEquipment (ApplicationManager.instance.gameManager.itemManager.FlatDamageStatAffixByElement [ElementType.Physical]);
            float incMod = GetIncreasedStatFromEquipment (ApplicationManager.instance.gameManager.itemManager.IncreasedDamageStatAffixByElement [ElementType.Physical]);
            float talentMod = talents [Talent.PhysicalDamage] * DAMAGE_STEP;
            float buffMod = GetIncreaseFromBuff (AffixStat.incGlobalDmg);
            float adMod = 0;
            // The ad reward counts only when its key exists and is set to true.
            if (ApplicationManager.instance.gameManager.adManager.unlockedAdRewards.ContainsKey (PermanentAdRewards.damageIncrease1)
                && ApplicationManager.instance.gameManager.adManager.unlockedAdRewards [PermanentAdRewards.damageIncrease1]) {
                adMod = DAMAGE_STEP;
            }
            return (baseValue + flatMod) * (1 + incMod) * (1 + talentMod) * (1 + buffMod) * (1 + adMod);
        }
    }

    /// <summary>
    /// No base value, so a character without enabled items has 0 defense however large the buff.
    /// </summary>
    public float getDefense {
        get {
            float baseValue = 0;
            foreach (ItemData itm in equippedItems) {
                if (itm.isEnabled) {
                    baseValue += itm.Defense;
                }
            }
            float buffMod = GetIncreaseFromBuff (AffixStat.incDefense);
            return baseValue * (1 + buffMod);
        }
    }

    /// <summary>
    /// Talent levels add 1 each after equipment scaling but before the buff multiplier, and the
    /// buff is looked up under the manaPerTap key.
    /// </summary>
    public float getManaPerTap {
        get {
            float baseValue = 1;
            float incMod = CalculateStatFromEquipment (baseValue, AffixStat.manaPerTap, AffixStat.incManaPerTap);
            float talentMod = talents [Talent.ManaPerTap];
            float buffMod = GetIncreaseFromBuff (AffixStat.manaPerTap);
            return (incMod + talentMod) * (1 + buffMod);
        }
    }

    /// <summary>
    /// Reads the cached TotalMana, so base regen is 1% of maximum mana as of the last
    /// CalculateStats.
    /// </summary>
    public float getManaRegen {
        get {
            float baseValue = TotalMana * 0.01f;
            float incMod = CalculateStatFromEquipment (baseValue, AffixStat.manaRegen, AffixStat.incManaRegen);
            float buffMod = GetIncreaseFromBuff (AffixStat.manaRegen);
            return incMod * (1 + buffMod);
        }
    }

    /// <summary>
    /// Base is 1% of cached TotalHealth; each HealthPerTap talent level then adds a flat 1 before
    /// the buff.
    /// </summary>
    public float getHealthPerTap {
        get {
            float baseValue = TotalHealth * 0.01f;
            float incMod = CalculateStatFromEquipment (baseValue, AffixStat.healthPerTap, AffixStat.incHealthPerTap);
            float talentMod = talents [Talent.HealthPerTap];

            float buffMod = GetIncreaseFromBuff (AffixStat.healthPerTap);
            return (incMod + talentMod) * (1 + buffMod);
        }
    }

    public float getHealthRegen {
        get {
            float baseValue = 1;
            float incMod = CalculateStatFromEquipment (baseValue, AffixStat.healthRegen, AffixStat.incHealthRegen);
            float buffMod = GetIncreaseFromBuff (AffixStat.healthRegen);
            return incMod * (1 + buffMod);
        }
    }

    public float getHealthSteal {
        get {
            return 0;
        }
    }

    public float getDamagePerTap {
        get {
            float baseValue = 1;
            float talentMod = talents [Talent.DamagePerTap];
            float buffMod = GetIncreaseFromBuff (AffixStat.incGlobalDmg);
            return (baseValue + talentMod) * (1 + buffMod);
        }
    }

    /// <summary>
    /// Agility 10 and no other bonuses give (1 + 1) × 1 / 2 = 1; Agility 0 gives 0.5, and Speed
    /// talent levels count like Agility points.
    /// </summary>
    public float getSpeed {
        get {
            float incMod = GetIncreasedStatFromEquipment (AffixStat.incSpeed);
            float buffMod = GetIncreaseFromBuff (AffixStat.incSpeed);
            float talentMod = talents [Talent.Speed];
            return (1 + (Agility + talentMod) / 10f) * (1 + incMod + buffMod) / 2f;
        }
    }

    public float getDodgeChance {
        get {
            // Equipment values are whole percentages, so dividing by 100 turns 10 into 0.1; each
            // talent level adds 0.02 and the total is capped at 0.75 after the buff.
            float baseValue = CalculateStatFromEquipment (0, AffixStat.dodgeChance, AffixStat.incDodgeChance) / 100;
            float talentMod = talents [Talent.DodgeChance] * 0.02f;
            float buffMod = GetIncreaseFromBuff (AffixStat.incDodgeChance);
            return Mathf.Min (0.75f, (baseValue + talentMod) * (1 + buffMod));
        }
    }

    public float getBlockChance {
        get {
            float buffMod = GetIncreaseFromBuff (AffixStat.incBlockChance);
            // The buff multiplies the equipment's block before the cap, so block never exceeds 0.75.
            return Mathf.Min (0.75f, CalculateStatFromEquipment (0, AffixStat.blockChance, AffixStat.incBlockChance) / 100 * (1 + buffMod));
        }
    }

    /// <summary>
    /// Each cached Dexterity point adds 15% of the 5% base: Dexterity 10 gives 0.05 × 2.5 = 0.125,
    /// and no cap is applied here.
    /// </summary>
    public float getCritChance {
        get {
            float buffMod = GetIncreaseFromBuff (AffixStat.incCritChance);
            float incMod = GetIncreasedStatFromEquipment (AffixStat.incCritChance);
            float dexMod = Dexterity * .15f;
            return 0.05f * (1f + dexMod + incMod + buffMod);
        }
    }

    /// <summary>
    /// Starts at a 1.5 multiplier and adds flat equipment percent, buff and 0.15 per talent level:
    /// 20 flat and two levels give 1.5 + 0.2 + 0.3 = 2.0.
    /// </summary>
    public float getCritDamage {
        get {
            float baseValue = GetFlatStatFromEquipment (AffixStat.critDmg) / 100;
            float buffMod = GetIncreaseFromBuff (AffixStat.incCritDmg);
            float talentMod = talents [Talent.CritDamage] * .15f;
            return 1.5f + (baseValue + buffMod + talentMod);
        }
    }

    /// <summary>
    /// Spells scale from Intelligence (4 gives 40), other uses start at 1; Toxic uses the
    /// ToxicDamage talent and every other element, Physical included, uses ElementalDamage.
    /// </summary>
    public float ElementalAbilityDamage (ElementType element, bool isSpell = true)
    {
        float baseDamage = Intelligence * 5 + 20;
        if (!isSpell) {
            baseDamage = 1;
        }
        float incMod = GetIncreasedStatFromEquipment (ApplicationManager.instance.gameManager.itemManager.IncreasedDamageStatAffixByElement [element]);
        float talentMod;
        if (element == ElementType.Toxic) {
            talentMod = talents [Talent.ToxicDamage] * DAMAGE_STEP;
        } else {
            talentMod = talents [Talent.ElementalDamage] * DAMAGE_STEP;
        }
        float buffMod = GetIncreaseFromBuff (AffixStat.incGlobalDmg);
        return baseDamage * (1 + incMod) * (1 + talentMod) * (1 + buffMod);
    }

    /// <summary>
    /// Damage comes only from flat element affixes on enabled items; Toxic and Fire buffs are added
    /// to that flat value before the multipliers, while Water, Electric and Physical get no buff.
    /// </summary>
    public float ElementalItemDamage (ElementType element)
    {
        float baseDamage = GetFlatStatFromEquipment (ApplicationManager.instance.gameManager.itemManager.FlatDamageStatAffixByElement [element]);
        float incMod = GetIncreasedStatFromEquipment (ApplicationManager.instance.gameManager.itemManager.IncreasedDamageStatAffixByElement [element]);
        float talentMod;
        float buffMod = 0;
        if (element == ElementType.Toxic) {
            talentMod = talents [Talent.ToxicDamage] * DAMAGE_STEP;
            buffMod = GetIncreaseFromBuff (AffixStat.toxicDmg);
        } else {
            talentMod = talents [Talent.ElementalDamage] * DAMAGE_STEP;
            if (element == ElementType.Fire) {
                buffMod = GetIncreaseFromBuff (AffixStat.fireDmg);
            }
        }
        return (baseDamage + buffMod) * (1 + incMod) * (1 + talentMod);
    }

    /// <summary>
    /// Toxic gets only its own equipment affix; Physical adds 0.03 per PhysicalResist level; the
    /// rest also add the shared elementalResist affix and 0.03 per ElementalResist level, so 20
    /// fire, 10 shared and five levels give 0.45, capped at 0.75.
    /// </summary>
    public float ElementalResistance (ElementType element)
    {
        float elemMod = GetIncreasedStatFromEquipment (ApplicationManager.instance.gameManager.itemManager.ResistanceStatAffixByElement [element]);
        float talentMod = 0;
        switch (element) {
        case ElementType.Physical:
            break;
        case ElementType.Toxic:
            break;
        default:
            elemMod += GetIncreasedStatFromEquipment (AffixStat.elementalResist);
            talentMod = talents [Talent.ElementalResist] * 0.03f;
            break;
        }
        if (element == ElementType.Physical) {
            talentMod = talents [Talent.PhysicalResist] * 0.03f;
        }
        return Mathf.Min (0.75f, elemMod + talentMod);
    }
    #endregion

    #region ManageTalents
    /// <summary>
    /// No bound is checked against the point pools; the recalculation afterwards is what lowers the
    /// available points.
    /// </summary>
    public void IncreaseTalentLevel (Talent talent)
    {
        talents [talent] = talents [talent] + 1;
        CalculateStats ();
    }

    /// <summary>
    /// Can take a talent below zero, which would raise the computed pool.
    /// </summary>
    public void DecreaseTalentLevel (Talent talent)
    {
        talents [talent] = talents [talent] - 1;
        CalculateStats ();
    }

    /// <summary>
    /// Replaces the dictionary with a zero for every Talent value, then recalculates so all three
    /// pools refill.
    /// </summary>
    public void ResetTalents ()
    {
        talents = new Dictionary<Talent, int> ();
        int talentsCount = Enum.GetValues (typeof(Talent)).GetLength (0);
        for (int i = 0; i < talentsCount; i++) {
            talents.Add ((Talent)i, 0);
        }
        CalculateStats ();
    }
    #endregion

    #region ManageAttributes
    /// <summary>
    /// Does not check getAttributePoints, so callers must confirm a point is free before spending
    /// it.
    /// </summary>
    public void IncreaseAttributeLevel (CharacterAttribute attribute)
    {
        attributes [attribute] = attributes [attribute] + 1;
        CalculateStats ();
    }

    /// <summary>
    /// Plays the level-up sound before the level is raised.
    /// </summary>
    public void IncreaseAbilityLevel (Ability ability)
    {
        ApplicationManager.instance.audioManager.PlaySound (ApplicationManager.instance.audioManager.levelUpSound);
        abilityLevels [ability] = abilityLevels [ability] + 1;
        CalculateStats ();
    }

    #endregion

    #region Equipment

    /// <summary>
    /// Flat bonuses are added before the percentage: base 200, flat 50 and 20 increased give 250 ×
    /// 1.2 = 300.
    /// </summary>
    public float CalculateStatFromEquipment (float baseVal, AffixStat flatStat, AffixStat incStat)
    {
        float incMod = GetIncreasedStatFromEquipment (incStat);
        float flatMod = GetFlatStatFromEquipment (flatStat);
        return (baseVal + flatMod) * (1 + incMod);
    }

    /// <summary>
    /// Sums implicit and affix values for the stat on enabled items only and turns percent into a
    /// fraction, so a total of 35 returns 0.35.
    /// </summary>
    public float GetIncreasedStatFromEquipment (AffixStat stat)
    {
        float val = 0;
        foreach (ItemData itm in equippedItems) {
            if (itm.isEnabled) {
                if (itm.implicits.ContainsKey (stat)) {
                    val += itm.implicits [stat].rolledMaxValue;
                }
                if (itm.affixes.ContainsKey (stat)) {
                    val += itm.affixes [stat].rolledMaxValue;
                }
            }
        }
        return val * .01f;
    }

    /// <summary>
    /// Same walk as the increased version but returns the raw sum without scaling.
    /// </summary>
    public float GetFlatStatFromEquipment (AffixStat stat)
    {
        float val = 0;
        foreach (ItemData itm in equippedItems) {
            if (itm.isEnabled) {
                if (itm.implicits.ContainsKey (stat)) {
                    val += itm.implicits [stat].rolledMaxValue;
                }
                if (itm.affixes.ContainsKey (stat)) {
                    val += itm.affixes [stat].rolledMaxValue;
                }
            }
        }
        return val;
    }

    /// <summary>
    /// Returns 0 when no buff of that stat is active.
    /// </summary>
    public float GetIncreaseFromBuff (AffixStat stat)
    {
        float val = 0;
        if (ActiveBuffs.ContainsKey (stat)) {
            val += ActiveBuffs [stat];
        }
        return val;
    }
    #endregion

    #region Items
    /// <summary>
    /// Uses cached Strength and Offense, so CalculateStats must have run; Strength 50 multiplies
    /// every element by 1.5.
    /// </summary>
    public DamagingHit GetWeaponStrike (bool includeTapDamage = true)
    {
        float strMod = 1 + Strength * .01f;
        float tapMod = 0;
        if (includeTapDamage) {
            tapMod = CurrentTapDamage;
        }
        Dictionary<ElementType,float> damages = new Dictionary<ElementType, float> ();
        damages.Add (ElementType.Physical, (Offense + tapMod) * strMod);
        damages.Add (ElementType.Fire, ElementalItemDamage (ElementType.Fire) * strMod);
        damages.Add (ElementType.Water, ElementalItemDamage (ElementType.Water) * strMod);
        damages.Add (ElementType.Electric, ElementalItemDamage (ElementType.Electric) * strMod);
        damages.Add (ElementType.Toxic, ElementalItemDamage (ElementType.Toxic) * strMod);
        return new DamagingHit (damages);
    }

    /// <summary>
    /// Unity's Random.value is in [0, 1], so a cached CritChance of 0 never crits.
    /// </summary>
    public bool GetIsCrit ()
    {
        float r = UnityEngine.Random.value;
        return r < CritChance;
    }
    #endregion

    public void ToggleAutoCast ()
    {
        AutoCast = !AutoCast;
    }

    /// <summary>
    /// Recalculates after adding so the cached stats are refreshed.
    /// </summary>
    public void AddStateModifier (CharacterModifier mod)
    {
        stateModifiers.Add (mod);
        CalculateStats ();
    }
}
