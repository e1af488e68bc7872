using UnityEngine;

/// <summary>
/// A village building: the object placed in its slot, the panel it opens, the row in the purchase
/// list with its incrementor (price) data, and how many may be built (0 or less for no limit).
/// </summary>
[CreateAssetMenu]
public class BuildingData : ScriptableObject
{
    public GameObject prefab;
    public GameObject panelPrefab;
    public GameObject incrementorPrefab;

    public IncrementorData incrementor;

    public int limit;
}
