/// <summary>
/// Tap kinds; CLICK is first, so it is the default value 0.
/// </summary>
public enum TapType
{
    CLICK,
    AUTO
}
