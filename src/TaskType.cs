/// <summary>
/// Maester task kinds; GameContent's task builder stores one in every TaskData.
/// </summary>
public enum TaskType
{
    KillCreatureType,
    CollectResource,
    AttackCastle,
    Cottage
}
