using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// The adventure event met on the way instead of creatures: a copy of one event from the current
/// location's event pool, shown by EventSprite. It happens when the encounter's event state begins.
/// </summary>
public class EventManager : MonoBehaviour
{
    public SpriteRenderer EventSprite;
    public EventSpawnData currentEvent;
    public bool hasEvent;

    public void SpawnEvent()
    {
        List<EventSpawnData> eventPool = ApplicationManager.instance.gameManager.locationManager.GetCurrentLocationEvents();
        if (eventPool.Count == 0)
        {
            return;
        }

        // The copy is made from the template's own type, since each event's init casts to it.
        EventSpawnData template = eventPool[Random.Range(0, eventPool.Count)];
        currentEvent = (EventSpawnData)ScriptableObject.CreateInstance(template.GetType());
        currentEvent.init(template);
        hasEvent = true;

        EventSprite.sprite = currentEvent.sprite;
        EventSprite.gameObject.SetActive(true);
    }

    public void SetEventState(AdventureState_Event state)
    {
        state.currentEvent = currentEvent;
        if (currentEvent != null && currentEvent.eventDelegate != null)
        {
            currentEvent.eventDelegate();
        }
    }

    public void ClearEvent()
    {
        currentEvent = null;
        hasEvent = false;
        EventSprite.gameObject.SetActive(false);
    }
}
