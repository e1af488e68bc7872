/// <summary>
/// Each achievement is named after the ListenerName event that earns it.
/// </summary>
public enum AchievementEnum
{
    TutorialComplete,
    KilledZoneBoss,
    UnlockedCastle
}
