public enum AchievementEnum
{
}
