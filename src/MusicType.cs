/// <summary>
/// Music kinds; Village is first, so it is the default value 0.
/// </summary>
public enum MusicType
{
    Village,
    Adventuring,
    Boss
}
