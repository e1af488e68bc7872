using System;
using System.Collections.Generic;

/// <summary>
/// One hero as saved and sent to the server. The lists are indexed by enum value: talentLevels by
/// Talent, attributeLevels by CharacterAttribute, abilityLevels and abilityExperience by Ability,
/// cottageLevels by CottageCharacterIncrementor.CottageIncrementorType.
/// </summary>
[Serializable]
public class CharacterSaveData
{
    public string characterId;
    public string characterName;
    public int level;
    public int fightIndex;
    public int portraitIndex;
    public int gotFreeItem;
    public int cottageLocation;
    public int characterClass;
    public string birthDate;
    public int equippedAbilityIndex;

    public List<int> talentLevels = new List<int>();
    public List<int> attributeLevels = new List<int>();
    public List<int> abilityLevels = new List<int>();
    public List<int> abilityExperience = new List<int>();
    public List<int> cottageLevels = new List<int>();
}
