using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// The enemy group of the current encounter: spawns it from the zone's creature pool (the boss pool
/// on the zone's last encounter), animates its attacks, and resolves hits on it. A kill feeds the
/// party, may drop loot to tap, and is announced with KilledCreature (and KilledZoneBoss).
/// </summary>
public class CreatureManager : MonoBehaviour
{
    public GameObject CreaturePrefab;
    public Transform CreatureParent;

    /// <summary>
    /// Slot of each creature by fightIndex, local to CreatureParent.
    /// </summary>
    public List<Vector2> creatureFormation = new List<Vector2>();

    public List<GameObject> creatures = new List<GameObject>();
    public List<Creature> currentCreatures = new List<Creature>();
    public List<CreatureData> currentCreatureData = new List<CreatureData>();

    /// <summary>
    /// Chance that a creature drops an item to tap; a boss always drops one.
    /// </summary>
    [Range(0, 1)] public float itemDropChance = 0.1f;

    public bool godMode;

    private void Awake()
    {
        // The party's layout turned upside down: 0 centred, 1 and 2 one step out and one unit up,
        // 3 and 4 two steps out.
        float horizontalspacing = 1.5f;
        creatureFormation = new List<Vector2>();
        creatureFormation.Add(new Vector2(0f, 4f));
        creatureFormation.Add(new Vector2(horizontalspacing * 1.0f, 5f));
        creatureFormation.Add(new Vector2(-horizontalspacing * 1.0f, 5f));
        creatureFormation.Add(new Vector2(horizontalspacing * 2.0f, 4f));
        creatureFormation.Add(new Vector2(-horizontalspacing * 2.0f, 4f));
    }

    private void Start()
    {
        ApplicationManager.instance.listenerManager.StartListening(ListenerName.SelectedCreature, SelectedCreature);
    }

    /// <summary>
    /// The creature health panel follows the creature the player picked.
    /// </summary>
    private void SelectedCreature()
    {
        ApplicationManager.instance.gameManager.uiManager.creature = ApplicationManager.instance.gameManager.uiManager.selectedCreature.creatureData;
    }

    public void SpawnCreatures()
    {
        ClearCreatures();

        LocationManager locationManager = ApplicationManager.instance.gameManager.locationManager;
        LocationState locationState = (LocationState)locationManager.locationStateContext.state;

        // The last encounter of a zone is its boss fight, where the zone has a boss pool.
        bool bossEncounter = locationState.farmingState.currentEncounters >= locationState.farmingState.encountersToFinish - 1 &&
                             locationManager.GetCurrentLocationBoss().Count > 0;
        List<CreatureSpawnData> pool = bossEncounter ? locationManager.GetCurrentLocationBoss() : locationManager.GetCurrentLocationCreatures();

        Random.InitState(Time.frameCount);
        CreatureSpawnData template = pool[Random.Range(0, pool.Count)];

        // The copy records the encounter and the tile; init gives the creatures the template's flags.
        CreatureSpawnData spawnData = ScriptableObject.CreateInstance<CreatureSpawnData>();
        spawnData.isBoss = bossEncounter;
        spawnData.isFort = locationManager.isFort(locationManager.currentLocationIndex);
        spawnData.isCastle = locationManager.isCastle(locationManager.currentLocationIndex);
        spawnData.init(template);

        for (int i = 0; i < spawnData.creatures.Count; i++)
        {
            GameObject obj = Instantiate(CreaturePrefab, CreatureParent);
            obj.transform.localPosition = creatureFormation[i];
            Creature creature = obj.GetComponent<Creature>();
            creature.SetCreatureData(spawnData.creatures[i]);

            creatures.Add(obj);
            currentCreatures.Add(creature);
            currentCreatureData.Add(spawnData.creatures[i]);
        }

        ApplicationManager.instance.gameManager.uiManager.creature = currentCreatureData[0];
    }

    public void ClearCreatures()
    {
        if (ApplicationManager.instance.gameManager.uiManager.selectedCreature != null)
        {
            ApplicationManager.instance.gameManager.uiManager.ClearSelectedCreature();
        }

        for (int i = creatures.Count - 1; i >= 0; i--)
        {
            Destroy(creatures[i]);
        }

        creatures.Clear();
        currentCreatures.Clear();
        currentCreatureData.Clear();
        ApplicationManager.instance.gameManager.uiManager.creature = null;
    }

    /// <summary>
    /// The creature at attackerIndex attacks the hero at targetIndex for time seconds.
    /// </summary>
    public void CreatureAttack(int attackerIndex, int targetIndex, float time)
    {
        Vector2 target = ApplicationManager.instance.gameManager.playerManager.PartyPlacementPositions[targetIndex];
        currentCreatures[attackerIndex].Attack(time, target);
    }

    /// <summary>
    /// Deals the hit to its creature and shows the damage; a creature already dead takes no hits.
    /// </summary>
    public void CreatureTakeHit(DamagingHit hit)
    {
        Creature creature = hit.creature;
        if (creature.creatureData.Health <= 0)
        {
            return;
        }

        int damage = hit.TotalDamage(true);
        creature.creatureData.Health = Mathf.Max(0, creature.creatureData.Health - damage);
        creature.TakeHit();
        ApplicationManager.instance.gameManager.uiManager.SpawnDamageNumber(hit, damage, true);
        if (hit.isCrit)
        {
            ApplicationManager.instance.gameManager.uiManager.ShakeScreen();
        }

        if (creature.creatureData.Health <= 0)
        {
            KillCreature(creature);
        }
    }

    /// <summary>
    /// Hunting feeds the party: the kill gives its Experience in food, which heroes eat to level up.
    /// </summary>
    private void KillCreature(Creature creature)
    {
        CreatureData data = creature.creatureData;
        creature.Die();

        Vector2 position = creatureFormation[data.fightIndex];
        ApplicationManager.instance.gameManager.resourceManager.AddResources(ResourceType.Food, data.Experience, true, position);

        if (data.isBoss || Random.value < itemDropChance)
        {
            TapObjectManager tapObjectManager = ApplicationManager.instance.gameManager.tapObjectManager;
            tapObjectManager.QueueSpecificLoot(tapObjectManager.itemTapObjectData, position);
        }

        // Kill tasks compare this with the creature's localized name.
        ApplicationManager.instance.listenerManager.TriggerEvent(ListenerName.KilledCreature, data.GetName);
        if (data.isBoss)
        {
            ApplicationManager.instance.listenerManager.TriggerEvent(ListenerName.KilledZoneBoss, null);
        }
    }
}
