// The Game scene's map: four acts (LocationManager reads up to act 3 and the act after a castle level), each with
// the terrain bands from low to high ground (height index = LocationType), a castle, a fort and a trade post, and
// the creatures, bosses and tappable loot found there; and the event tiles scattered over the land (a treasure
// chest, a shortcut, a villager to hire), each shown on its tile by a marker with its name.
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

public static partial class GameContent
{
    // Where each band starts, from low to high ground, and the creature living there.
    static readonly (LocationType type, float startHeight, string creature)[] bands =
    {
        (LocationType.DeepWater, 0.3f, "eel"),
        (LocationType.ShallowWater, 0.4f, "crab"),
        (LocationType.Land, 0.45f, "rat"),
        (LocationType.Sand, 0.5f, "scorpion"),
        (LocationType.Grass, 0.6f, "wolf"),
        (LocationType.Forest, 0.7f, "spider"),
        (LocationType.Mountain, 10f, "goblin"),
    };

    // markerPrefab: what a castle, fort or trade post shows on the map (an Image).
    public static List<BaseActData> Acts(GameObject markerPrefab)
    {
        var noise = Asset<NoiseData>("TerrainNoise");
        noise.normalizeMode = NoiseUtil.NormalizeMode.Global;
        noise.noiseScale = 5;
        noise.octaves = 3;
        noise.persistance = 0.5f;
        noise.lacunarity = 2;
        var heights = Asset<TextureData>("TerrainHeights");
        heights.baseStartHeights = new float[bands.Length];
        List<Sprite> ground = Sprites(7);   // edge shapes: heights 1 and 2 pick by their lower neighbours
        var tappables = new List<TappableObjectData> { Tappable(ResourceType.Wood, 1), Tappable(ResourceType.Ore, 1), Tappable(ResourceType.Food, 2) };
        CreatureSpawnData boss = Spawn(true, false, false, Creature("troll", 8, 4));

        var terrain = new List<BaseLocationData>();
        for (int i = 0; i < bands.Length; i++)
        {
            heights.baseStartHeights[i] = bands[i].startHeight;
            BaseLocationData band = Location(bands[i].type, ground, markerPrefab);
            band.creaturePool.Add(Spawn(false, false, false, Creature(bands[i].creature, 2 + i / 2, 1 + i / 3), Creature(bands[i].creature, 2 + i / 2, 1 + i / 3)));
            band.bossPool.Add(boss);
            band.tappableObjectPool = tappables;
            terrain.Add(band);
        }

        var acts = new List<BaseActData>();
        for (int a = 0; a < 4; a++)
        {
            var act = Asset<BaseActData>("Act" + (a + 1));
            act.noiseData = noise;
            act.textureData = heights;
            act.baseLocationDataList = terrain;
            act.castleData = Location(LocationType.Castle, ground, markerPrefab);
            act.castleData.bossPool.Add(Spawn(true, false, true, Creature("knight", 10, 6), Creature("guard", 6, 4)));
            act.castleData.creaturePool.Add(Spawn(false, false, true, Creature("guard", 6, 4)));
            act.fortData = Location(LocationType.Fort, ground, markerPrefab);
            act.fortData.bossPool.Add(Spawn(true, true, false, Creature("bandit_chief", 8, 5), Creature("bandit", 4, 3)));
            act.fortData.creaturePool.Add(Spawn(false, true, false, Creature("bandit", 4, 3)));
            act.tradePostData = Location(LocationType.Grass, ground, markerPrefab);
            foreach (BaseLocationData special in new[] { act.castleData, act.fortData, act.tradePostData })
            {
                special.difficulty = 2 + a;
                special.tappableObjectPool = tappables;
                if (special.creaturePool.Count == 0) special.creaturePool = terrain[4].creaturePool;
                if (special.bossPool.Count == 0) special.bossPool.Add(boss);
            }
            acts.Add(act);
        }
        return acts;
    }

    // The event tiles: one kind per event, on its own noise map, a tile where the noise is under spawnThreshold.
    public static List<BaseLocationData> Events()
    {
        var chest = Asset<Event_TreasureChest>("TreasureChest");
        chest.GoldAmt = 50;
        chest.WoodAmt = 20;
        chest.OreAmt = 20;
        chest.GemAmt = 1;
        var shortcut = Asset<Event_ShortCut>("ShortCut");
        shortcut.distance = 2;
        var villager = Asset<Event_Villager>("Villager");
        var list = new List<BaseLocationData>();
        foreach ((EventSpawnData e, string key) in new (EventSpawnData, string)[] { (chest, "treasure"), (shortcut, "shortcut"), (villager, "villager") })
        {
            e.sprite = new Sprite();
            var data = Asset<BaseLocationData>(key);
            data.detailSprites = new List<Sprite> { e.sprite };
            data.eventPool.Add(e);
            data.eventProbability = 0.5f;
            data.eventPrefab = EngineLoop.CreatePrefab(e.name + "Marker");
            data.eventPrefab.AddComponent<Image>();
            MenuScene.Label(data.eventPrefab.transform, "Label", key);
            data.noiseData = Asset<NoiseData>(key + "Noise");
            data.noiseData.noiseScale = 3;
            data.noiseData.octaves = 1;
            data.noiseData.persistance = 0.5f;
            data.noiseData.lacunarity = 2;
            data.noiseData.offset = new Vector2(list.Count * 100, 0);
            data.spawnThreshold = 0.1f;
            data.spawnRestrictions.Add(LocationType.DeepWater);
            list.Add(data);
        }
        return list;
    }

    // What a creature leaves to tap: an item.
    public static TappableObjectData ItemLoot()
    {
        var data = Asset<TappableObjectData>("ItemTappable");
        data.sprite = new Sprite();
        return data;
    }

    static BaseLocationData Location(LocationType type, List<Sprite> ground, GameObject markerPrefab)
    {
        var data = Asset<BaseLocationData>(type.ToString());
        data.type = type;
        data.difficulty = 1;
        data.LocationBackground = new Sprite();
        data.tileBGColor = Color.white;
        data.groundSprites = ground;
        data.detailSprites = new List<Sprite> { new Sprite() };
        data.eventPrefab = markerPrefab;
        return data;
    }

    // A creature's name and plural are the keys "name" and "name_plural".
    static CreatureData Creature(string name, int health, int damage)
    {
        var data = Asset<CreatureData>(name);
        data.Name = name;
        data.PluralName = name + "_plural";
        data.BaseHealth = health;
        data.BaseMana = 1;
        data.BaseDamage = damage;
        data.BaseDefense = 1;
        data.BaseDifficulty = 1;
        data.BaseSpeed = 1;
        data.Sprite = new Sprite();
        data.BloodSprite = new Sprite();
        return data;
    }

    static CreatureSpawnData Spawn(bool boss, bool fort, bool castle, params CreatureData[] creatures)
    {
        var data = Asset<CreatureSpawnData>(creatures[0].name + (boss ? "Boss" : "Group"));
        data.isBoss = boss;
        data.isFort = fort;
        data.isCastle = castle;
        data.creatures = new List<CreatureData>(creatures);
        return data;
    }

    static TappableObjectData Tappable(ResourceType type, int amount)
    {
        var data = Asset<TappableObjectData>(type + "Tappable");
        data.resourceType = type;
        data.rewardAmt = amount;
        data.sprite = new Sprite();
        return data;
    }
}
