using UnityEngine;

/// <summary>
/// One affix on one item: the stat it comes from and the value it rolled.
/// </summary>
public class AffixData : ScriptableObject
{
    public AffixStatData statData;

    public AffixStat affixStat;

    public float rolledMaxValue;

    /// <summary>
    /// statData must be set first. A maxRoll of -1 rolls a new value in the tier's range;
    /// any other maxRoll is a saved roll and is kept as it is.
    /// </summary>
    public void init(int tier, int maxRoll = -1)
    {
        affixStat = statData.affixStat;

        if (maxRoll == -1)
        {
            // Random.Range with ints excludes its upper bound, hence the + 1.
            rolledMaxValue = Random.Range(statData.minRoll * tier, statData.maxRoll * tier + 1);
        }
        else
        {
            rolledMaxValue = maxRoll;
        }
    }

    public AffixSaveData GetAffixSaveData()
    {
        AffixSaveData data = new AffixSaveData();
        data.affixStat = affixStat;
        data.affixIndex = statData.affixIndex;
        data.prefixSuffix = statData.prefixSuffix;
        data.maxRoll = rolledMaxValue;
        return data;
    }
}
