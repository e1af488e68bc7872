/// <summary>
/// Permanent ad rewards; damageIncrease1 is the only value.
/// </summary>
public enum PermanentAdRewards
{
    damageIncrease1
}
