using UnityEngine;

/// <summary>
/// An achievement as listed: its name, what it asks, and the id it is earned under.
/// </summary>
[CreateAssetMenu]
public class AchievementData : ScriptableObject
{
    public AchievementEnum type;

    public string achievementName;

    public string description;
}
