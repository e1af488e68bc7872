/*
 * Asset of noise settings: normalize mode, scale, octave count, persistance from 0 to 1,
 * lacunarity, offset and a dynamic flag.
 */
using UnityEngine;

[CreateAssetMenu]
public class NoiseData : ScriptableObject
{
    
    public NoiseUtil.NormalizeMode normalizeMode;

    public float noiseScale;

    public int octaves;
    [Range(0f, 1f)]
    public float persistance;
    public float lacunarity;

    public Vector2 offset;


    public bool dynamic;

}
