using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// One act of the map: its terrain templates from low to high ground (indexed by height, as
/// textureData's heights), the castle, fort and trade post it places, and the noise of its ground.
/// </summary>
[CreateAssetMenu]
public class BaseActData : ScriptableObject
{
    public List<BaseLocationData> baseLocationDataList = new List<BaseLocationData>();

    public BaseLocationData castleData;
    public BaseLocationData fortData;
    public BaseLocationData tradePostData;

    public NoiseData noiseData;
    public TextureData textureData;
}
