using UnityEngine;

/// <summary>
/// A projectile an ability or a ranged weapon fires; AbilityManager keeps the prefab of each.
/// </summary>
[CreateAssetMenu]
public class AbilityObjectData : ScriptableObject
{
}
