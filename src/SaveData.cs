/*
 * Plain serializable containers for an account's saved state. AccountSaveData gathers one record
 * or list for each saved area. The nested classes hold achievements, affixes, incrementor levels,
 * items, options, ads, timers, gifts, purchases, tasks, and the player's currencies and private
 * data. They carry only fields, with no logic.
 */
using System;
using System.Collections.Generic;


/// <summary>
/// Every member has an initializer, so a newly created account holds empty collections and records
/// rather than nulls.
/// </summary>
[Serializable]
public class AccountSaveData
{
    public AchievementSaveData AchievementCollection = new AchievementSaveData();
    public List<CharacterSaveData> CharacterData = new List<CharacterSaveData>();
    public IncrementorLevelSaveData IncrementorLevelCollection = new IncrementorLevelSaveData();
    public LevelReachedSaveData LevelReachedCollection = new LevelReachedSaveData();
    public List<MasterItemSaveData> MasterItemCollection = new List<MasterItemSaveData>();
    public OptionsSaveData OptionsCollection = new OptionsSaveData();
    public PlayerAdsWatchedSaveData PlayerAdsWatched = new PlayerAdsWatchedSaveData();
    public PlayerCatchUpTimeSaveData PlayerCatchUpTime = new PlayerCatchUpTimeSaveData();
    public PlayerCurrentZoneSaveData PlayerCurrentZone = new PlayerCurrentZoneSaveData();
    public List<PlayerGiftSaveData> PlayerGifts = new List<PlayerGiftSaveData>();
    public PlayerSaveData playerSaveData = new PlayerSaveData();
    public List<PlayerPurchasesSaveData> PlayerPurchasesCollection = new List<PlayerPurchasesSaveData>();
    public List<PlayerServerTimersSaveData> PlayerServerTimers = new List<PlayerServerTimersSaveData>();
    public List<TasksSaveData> Tasks = new List<TasksSaveData>();
}

[Serializable]
public class AchievementSaveData
{
    public string id;
    public List<int> earnedAchievements = new List<int>();
}

/// <summary>
/// One rolled affix: its stat, its index, whether it is a prefix or a suffix, and its min and max
/// roll.
/// </summary>
[Serializable]
public class AffixSaveData
{
    public string id;
    public float minRoll;

    public float maxRoll;

    public AffixStat affixStat;

    public int affixIndex;

    public PrefixOrSuffix prefixSuffix;
}

[Serializable]
public class IncrementorLevelSaveData
{
    public string id;
    public List<int> levels = new List<int>();
}

[Serializable]
public class LevelReachedSaveData
{
    public string id;
    public int level;
}

/// <summary>
/// The string fields default to empty rather than null.
/// </summary>
[Serializable]
public class LootTableItemSaveData
{
    public float weight;
    public string parentTableId = string.Empty;
    public string type = string.Empty;
    public string itemTableId = string.Empty;
    public string shortCode = string.Empty;
}

[Serializable]
public class LootTableSaveData
{
    public string tableName;
    public string id;
}

/// <summary>
/// itemSlot starts at -1 rather than 0, so a record that was never given a slot does not read as
/// slot 0.
/// </summary>
[Serializable]
public class MasterItemSaveData
{
    public string id;
    public string itemId;
    public string characterId;
    public string itemInstanceId;
    public int itemSlot = -1;
    public int itemTierIndex;
    public bool warehouse;
    public List<AffixSaveData> affixList = new List<AffixSaveData>();
    public List<AffixSaveData> implicitList = new List<AffixSaveData>();
}

[Serializable]
public class OptionsSaveData
{
    public string id;

    public int volumeMaster;
    public int volumeMusic;
    public int volumeSFX;

    public int muteMaster;
    public int muteMusic;
    public int muteSFX;

    public int languageIndex;
    public int fontIndex;
}

/// <summary>
/// Counts the ads watched and keeps each watch time as a DateTime.
/// </summary>
[Serializable]
public class PlayerAdsWatchedSaveData
{
    public string id;
    public int totalWatched;
    public List<DateTime> adWatchTimes = new List<DateTime>();
}

[Serializable]
public class PlayerCatchUpTimeSaveData
{
    public DateTime lastSaveTime;
    public string id;
    public int amount;
}

[Serializable]
public class PlayerCurrentZoneSaveData
{
    public string id;
    public int zoneIndex;
}

[Serializable]
public class PlayerGiftSaveData
{
    public string id;
    public GiftType type;
    public int amount;
}

/// <summary>
/// Two dictionaries track buildings: one maps an int key to a BuildingType, and the other holds an
/// int count for each BuildingType.
/// </summary>
[Serializable]
public class PlayerPrivateData
{

    public bool hasAgreedToPrivacyPolicy;
    public bool hasStarterResources;
    public bool hasRatedApp;
    public int numHealthPotions;
    public int numManaPotions;
    public int numKeys;
    public int PrestigeLevel;

    public Dictionary<int, BuildingType> ConstructedBuildings = new Dictionary<int, BuildingType>();

    public Dictionary<BuildingType, int> BuildingCounts = new Dictionary<BuildingType, int>();


}

[Serializable]
public class PlayerPurchasesSaveData
{
    public string id;
    public string purchaseId;
    public DateTime dateTime;
}

/// <summary>
/// The six currencies are plain ints, stored alongside the display name and the script and private
/// data, both of which are created non-null.
/// </summary>
[Serializable]
public class PlayerSaveData
{
    public int currency1;


    public int currency2;


    public int currency3;


    public int currency4;



    public int currency5;



    public int currency6;

    public string displayName;
    public PlayerScriptData scriptData = new PlayerScriptData();
    public PlayerPrivateData privateData = new PlayerPrivateData();
}

[Serializable]
public class PlayerScriptData
{
    public int daysInARow;
    public int claimedReward;

    public DateTime lastLogin;
}

/// <summary>
/// Each timer is identified by timerKey and stored with its start time, an int duration and
/// nThrottle.
/// </summary>
[Serializable]
public class PlayerServerTimersSaveData
{
    public string id;
    public string timerKey;
    public DateTime startTime;
    public int duration;

    public int nThrottle;
}

[Serializable]
public class TasksSaveData
{
    public string id;
    public string taskName;
}
