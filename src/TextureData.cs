using UnityEngine;

/// <summary>
/// Height bands of an act's ground: a noise value belongs to the first band whose start height
/// is above it, so the entries run from low to high.
/// </summary>
[CreateAssetMenu]
public class TextureData : ScriptableObject
{
    public float[] baseStartHeights;
}
