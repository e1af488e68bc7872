/*
 * Builds, once in Awake, a table of the resources each map location type yields, looked up first
 * by location and then by resource. Nothing else in this class reads or changes the table.
 */
using System.Collections.Generic;
using UnityEngine;
public class RewardManager : MonoBehaviour
{

    public Dictionary<LocationType, Dictionary<ResourceType, int>> LocationRewards = new Dictionary<LocationType, Dictionary<ResourceType, int>>();

    private void Awake()
    {
        // Water, sand and grass get empty tables, so a lookup finds the location but yields no
        // resources.
        Dictionary<ResourceType, int> deepWater = new Dictionary<ResourceType, int>();
        Dictionary<ResourceType, int> shallowWater = new Dictionary<ResourceType, int>();
        Dictionary<ResourceType, int> sand = new Dictionary<ResourceType, int>();
        Dictionary<ResourceType, int> grass = new Dictionary<ResourceType, int>();
        // Forest gives 5 wood, mountain and cave give 5 ore each, and castle and fort give 5 gold
        // each.
        Dictionary<ResourceType, int> forest = new Dictionary<ResourceType, int>()
        {
            {ResourceType.Wood,5}
        };
        Dictionary<ResourceType, int> mountain = new Dictionary<ResourceType, int>()
        {
            {ResourceType.Ore,5}
        };
        Dictionary<ResourceType, int> cave = new Dictionary<ResourceType, int>()
        {
            {ResourceType.Ore,5}
        };
        Dictionary<ResourceType, int> castle = new Dictionary<ResourceType, int>()
        {
            {ResourceType.Gold,5}
        };
        Dictionary<ResourceType, int> fort = new Dictionary<ResourceType, int>()
        {
            {ResourceType.Gold,5}
        };

        // Each of the nine location types listed gets an entry, so indexing by them will not
        // throw; repeating these Add calls would throw on the duplicate keys.
        LocationRewards.Add(LocationType.DeepWater, deepWater);
        LocationRewards.Add(LocationType.ShallowWater, shallowWater);
        LocationRewards.Add(LocationType.Sand, sand);
        LocationRewards.Add(LocationType.Grass, grass);
        LocationRewards.Add(LocationType.Forest, forest);
        LocationRewards.Add(LocationType.Mountain, mountain);
        LocationRewards.Add(LocationType.Cave, cave);
        LocationRewards.Add(LocationType.Castle, castle);
        LocationRewards.Add(LocationType.Fort, fort);
    }

    private void Start()
    {
    }
}
