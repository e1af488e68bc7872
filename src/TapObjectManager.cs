/*
 * Spawns tappable pickups in two ways. While the party walks on an adventure, a random object from
 * the current zone's pool appears on a timer that runs faster with the speed bonus. Loot queued by
 * other code is released one piece at a time, each lootDropFrequency seconds, with a drop sound.
 * Entering a zone swaps the random pool for that location's list.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

public class TapObjectManager : MonoBehaviour
{
    public float spawnFrequency = 10f;
    public float lootDropFrequency = 0.2f;
    private float timer = 0;
    private float lootDropTimer = 0;
    public GameObject TappableObjectPrefab;
    public Transform tappableObjectParentTransform;
    public List<TappableObjectData> TappableObjectDataList;
    public List<GameObject> CurrentSpawnedObjects = new List<GameObject>();

    public TappableObjectData itemTapObjectData;
    public TappableObjectData goldTapObjectData;
    public TappableObjectData gemTapObjectData;
    public TappableObjectData crystalTapObjectData;
    public TappableObjectData woodTapObjectData;
    public TappableObjectData oreTapObjectData;
    public AudioData lootDropSound;
    /// <summary>
    /// Pending drops; Update releases one each time lootDropTimer reaches lootDropFrequency.
    /// </summary>
    private Queue<LootSpawnData> QueuedLoot = new Queue<LootSpawnData>();
    private bool paused;

    // Start is called before the first frame update
    void Start()
    {
        ApplicationManager.instance.listenerManager.StartListening(ListenerName.EnteredZone, NewZone);
    }

    // Update is called once per frame
    void Update()
    {
        if (ApplicationManager.instance.gameManager.locationManager.IsWalking && ApplicationManager.instance.gameManager.playerManager.adventuring)
        {
            // Time is scaled by 1 + currSpeedBonus; with a bonus of 0.5 and spawnFrequency 10, an
            // object appears about every 6.7 seconds.
            timer += Time.deltaTime + (Time.deltaTime * ApplicationManager.instance.gameManager.playerManager.currSpeedBonus);
            if (timer >= spawnFrequency)
            {
                timer = 0;
                SpawnTappableObject();
            }
        }

        if(QueuedLoot.Count > 0)
        {
            // This timer only moves while loot is waiting, and it is not reset when the queue
            // empties, so time left over carries into the next batch.
            lootDropTimer += Time.deltaTime;

            if(lootDropTimer >= lootDropFrequency)
            {
                lootDropTimer = 0f;
                SpawnQueuedLoot();
            }
        }
    }

    /// <summary>
    /// Adds the same spawn data amount times, so 5 queued at 0.2 s spacing come out over about one
    /// second; an amount of 0 or less queues nothing.
    /// </summary>
    public void QueueSpecificLoot(TappableObjectData tapObj, Vector2 position, int amount = 1)
    {
        Random.InitState(Time.frameCount);

        LootSpawnData data = new LootSpawnData();
        data.loot = tapObj;
        data.spawnPos = position;

        for(int i = 0; i < amount; i ++)
        {
            QueuedLoot.Enqueue(data);
        }        
    }

    private void SpawnQueuedLoot()
    {
        if(QueuedLoot.Count > 0)
        {
            // Seeding with the frame count makes the offsets repeat for any spawn in the same
            // frame; at most one queued drop is released per frame.
            Random.InitState(Time.frameCount);

            LootSpawnData data = this.QueuedLoot.Dequeue();

            GameObject newTap = ApplicationManager.instance.gameManager.objectPoolManager.GetObject(this.TappableObjectPrefab);
            newTap.transform.SetParent(tappableObjectParentTransform, false);

            TappableObject to = newTap.GetComponent<TappableObject>();
            to.SetData(data.loot);
            // Every drop lands up to 1 unit from its queued position on each axis, so a stack of
            // drops spreads out.
            to.SetPosition(data.spawnPos + new Vector2(Random.Range(-1f, 1f), Random.Range(-1f, 1f)));

            CurrentSpawnedObjects.Add(newTap);

            ApplicationManager.instance.audioManager.PlaySound(this.lootDropSound);
        }
    }

    public void SpawnTappableObject()
    {
        Random.InitState(Time.frameCount);

        // The integer Range leaves out its upper bound, so every index is valid, but the list must
        // not be empty.
        int index = Random.Range(0, TappableObjectDataList.Count);
        GameObject newTap = ApplicationManager.instance.gameManager.objectPoolManager.GetObject(TappableObjectPrefab);
        newTap.transform.SetParent(tappableObjectParentTransform, false);
        newTap.GetComponent<TappableObject>().SetData(TappableObjectDataList[index]);
        // Objects appear between -3 and 3 on x and between 10 and 20 on y.
        newTap.GetComponent<TappableObject>().SetPosition(new Vector3(Random.Range(-3f, 3f), Random.Range(10f, 20f), 0));
        CurrentSpawnedObjects.Add(newTap);
    }

    private void NewZone(string zoneIndex)
    {
        // Reads the location manager's current index rather than the event argument.
        LocationData loc = ApplicationManager.instance.gameManager.locationManager.Locations[ApplicationManager.instance.gameManager.locationManager.currentLocationIndex].data;        
        this.TappableObjectDataList = loc.baseLocationData.tappableObjectPool;
    }

    private struct LootSpawnData
    {
        public TappableObjectData loot;
        public Vector2 spawnPos;
    }
}
