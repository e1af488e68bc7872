using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// Template of a map tile: terrain, castle, fort, trade post or event. Holds its art, the creatures,
/// bosses, events and tappables found there, how hard it is, and the noise that places events.
/// Locations work on copies made with init, so the template itself is never changed.
/// </summary>
[CreateAssetMenu]
public class BaseLocationData : ScriptableObject
{
    public LocationType type;

    /// <summary>
    /// When an event is put on a tile, the tile takes the event's type only if this is set.
    /// </summary>
    public bool UseMyLocationType;

    public int difficulty;

    public Sprite LocationBackground;
    public Color tileBGColor;
    public List<Sprite> groundSprites = new List<Sprite>();
    public List<Sprite> detailSprites = new List<Sprite>();

    public List<CreatureSpawnData> creaturePool = new List<CreatureSpawnData>();
    public List<CreatureSpawnData> bossPool = new List<CreatureSpawnData>();
    public List<TappableObjectData> tappableObjectPool = new List<TappableObjectData>();

    public List<EventSpawnData> eventPool = new List<EventSpawnData>();
    /// <summary>
    /// Chance per walk that an event from the eventPool happens here.
    /// </summary>
    [Range(0f, 1f)]
    public float eventProbability;

    /// <summary>
    /// For event locations: the object shown on the map, the noise that places it, the noise value
    /// below which it spawns, and the terrain types it may not spawn on.
    /// </summary>
    public GameObject eventPrefab;
    public NoiseData noiseData;
    public float spawnThreshold;
    public List<LocationType> spawnRestrictions = new List<LocationType>();

    /// <summary>
    /// Sets this BaseLocationData equal to the passed in template. The lists are shared with it.
    /// </summary>
    public void init(BaseLocationData other)
    {
        type = other.type;
        UseMyLocationType = other.UseMyLocationType;
        difficulty = other.difficulty;
        LocationBackground = other.LocationBackground;
        tileBGColor = other.tileBGColor;
        groundSprites = other.groundSprites;
        detailSprites = other.detailSprites;
        creaturePool = other.creaturePool;
        bossPool = other.bossPool;
        tappableObjectPool = other.tappableObjectPool;
        eventPool = other.eventPool;
        eventProbability = other.eventProbability;
        eventPrefab = other.eventPrefab;
        noiseData = other.noiseData;
        spawnThreshold = other.spawnThreshold;
        spawnRestrictions = other.spawnRestrictions;
    }
}
