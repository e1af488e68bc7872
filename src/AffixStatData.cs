using UnityEngine;

/// <summary>
/// An affix that items can roll: which stat it raises, where it sits on the item, how it reads and
/// how high it rolls. displayFormat gets the rolled value as {0} and the name as {1}; nameFormat
/// gets the localized words.
/// </summary>
[CreateAssetMenu]
public class AffixStatData : ScriptableObject
{
    public AffixStat affixStat;

    public PrefixOrSuffix prefixSuffix;

    public string displayFormat = "+{0} {1}";
    public string nameFormat = "{0}";
    public string[] words;

    /// <summary>
    /// Whole-number roll range of a tier 1 item; each tier multiplies it, so a tier 3 item with
    /// 2 to 5 rolls 6 to 15.
    /// </summary>
    public int minRoll = 1;
    public int maxRoll = 1;

    /// <summary>
    /// Position in ItemManager's list for this prefixSuffix, set when ItemManager wakes.
    /// </summary>
    [HideInInspector]
    public int affixIndex;
}
