using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// What watching an ad gives, and its description: descriptionWords are localization keys that
/// fill descriptionFormat.
/// </summary>
[CreateAssetMenu]
public class AdRewardData : ScriptableObject
{
    public AdReward type;

    public string descriptionFormat;
    public List<string> descriptionWords = new List<string>();
}
