/*
 * Map button holding its own location data, which adds or removes its location index on the route
 * when clicked. SetLocationData builds new LocationData and BaseLocationData instances filled from
 * the given data, and the button keeps those. SetEventLocationData builds the same kind of copy
 * from an event location, then lays it over data that is already set. Clicked needs data to be
 * set, because it reads the location type to show the zone reward.
 */
using UnityEngine;
using UnityEngine.UI;

public class LocationButton : MonoBehaviour
{
    public Button btn;
    public int locationIndex;
    public bool canAdd = false;
    public LocationData data;

    private void Awake()
    {
        btn = GetComponent<Button>();
        btn.onClick.AddListener(Clicked);
    }

    public void SetLocationData(LocationData _data)
    {
        var localData = ScriptableObject.CreateInstance<LocationData>();
        localData.prefix = _data.prefix;
        localData.suffix = _data.suffix;
        localData.baseLocationData = ScriptableObject.CreateInstance<BaseLocationData>();
        localData.baseLocationData.init(_data.baseLocationData);
        data = localData;
    }

    public void SetEventLocationData(LocationData _data)
    {
        var localData = ScriptableObject.CreateInstance<LocationData>();
        localData.prefix = _data.prefix;
        localData.suffix = _data.suffix;
        localData.baseLocationData = ScriptableObject.CreateInstance<BaseLocationData>();
        localData.baseLocationData.init(_data.baseLocationData);

        // With no data yet, the event copy becomes the data outright, and hasEvent is not set on
        // this path.
        if (data == null) {
            data = localData;
            return;
        }

        // Only fields the event defines override the current ones: the type when UseMyLocationType
        // is true, lists when non-empty, eventProbability when above zero and the background when
        // non-null.
        if(localData.baseLocationData.UseMyLocationType == true)
        {
            data.baseLocationData.type = localData.baseLocationData.type;
        }
        if(localData.baseLocationData.bossPool.Count > 0)
        {
            data.baseLocationData.bossPool = localData.baseLocationData.bossPool;
        }
        if (localData.baseLocationData.creaturePool.Count > 0)
        {
            data.baseLocationData.creaturePool = localData.baseLocationData.creaturePool;
        }
        if (localData.baseLocationData.detailSprites.Count > 0)
        {
            data.baseLocationData.detailSprites = localData.baseLocationData.detailSprites;
        }
        if (localData.baseLocationData.eventPool.Count > 0)
        {
            data.baseLocationData.eventPool = localData.baseLocationData.eventPool;
        }
        if (localData.baseLocationData.eventPool.Count > 0)
        {
            data.baseLocationData.eventPool = localData.baseLocationData.eventPool;
        }
        if (localData.baseLocationData.eventProbability > 0)
        {
            data.baseLocationData.eventProbability = localData.baseLocationData.eventProbability;
        }
        if (localData.baseLocationData.groundSprites.Count > 0)
        {
            data.baseLocationData.groundSprites = localData.baseLocationData.groundSprites;
        }
        if (localData.baseLocationData.LocationBackground != null)
        {
            data.baseLocationData.LocationBackground = localData.baseLocationData.LocationBackground;
        }
        if (localData.baseLocationData.tappableObjectPool.Count > 0)
        {
            data.baseLocationData.tappableObjectPool = localData.baseLocationData.tappableObjectPool;
        }

        // Set only after an overlay onto existing data.
        data.hasEvent = true;
    }

    public void Clicked() {
        ApplicationManager.instance.audioManager.PlaySound(ApplicationManager.instance.audioManager.selectItemBlipAudioData);
        // canAdd works once: the first click adds the location and clears the flag, and later
        // clicks remove it from the chosen route.
        if(canAdd) {
            ApplicationManager.instance.gameManager.routeManager.AddLocationToRoute(locationIndex);
            canAdd = false;
        } else {
            ApplicationManager.instance.gameManager.routeManager.RemoveFromChosenRoute(locationIndex);
        }
        ApplicationManager.instance.gameManager.uiManager.ShowMapZoneReward(data.baseLocationData.type);
    }
}
