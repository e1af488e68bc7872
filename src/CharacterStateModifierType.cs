/// <summary>
/// Character state modifier kinds; BUFF is the only value.
/// </summary>
public enum CharacterStateModifierType
{
    BUFF
}
