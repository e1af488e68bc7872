/// <summary>
/// Item kinds; Standard is first, so it is the default value 0.
/// </summary>
public enum ItemType
{
    Standard,
    Unique
}
