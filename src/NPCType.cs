/// <summary>
/// NPC kinds; Maester, the only value, is 0.
/// </summary>
public enum NPCType
{
    Maester
}
