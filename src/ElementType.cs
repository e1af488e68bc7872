/// <summary>
/// Element kinds; Physical is first, so it is the default value 0.
/// </summary>
public enum ElementType
{
    Physical,
    Fire,
    Water,
    Electric,
    Toxic
}
