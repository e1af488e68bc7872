/// <summary>
/// Kinds of ad reward; the only value is IdleReward.
/// </summary>
public enum AdReward
{
    IdleReward
}
