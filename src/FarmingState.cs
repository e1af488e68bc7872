using System.Collections.Generic;

/// <summary>
/// Encounters done in the current zone. AdventureState_Encounter and the shortcut event count them;
/// this keeps LocationManager.zoneProgress in step and, once encountersToFinish are done, gives the
/// zone's reward and fires CompletedZone once.
/// </summary>
public class FarmingState : State
{
    public int currentEncounters;
    /// <summary>
    /// Ten, as the zone progress text counts to.
    /// </summary>
    public int encountersToFinish = 10;

    public override float StateProgress
    {
        get { return (float)currentEncounters / encountersToFinish; }
    }

    public override void Behave()
    {
        if (isComplete)
        {
            return;
        }

        LocationManager locationManager = ApplicationManager.instance.gameManager.locationManager;
        locationManager.zoneProgress = StateProgress;

        if (currentEncounters >= encountersToFinish)
        {
            isComplete = true;
            locationManager.zoneProgress = 1f;

            // The reward is the one the map shows for the zone's terrain.
            Dictionary<ResourceType, int> rewards;
            if (ApplicationManager.instance.gameManager.rewardManager.LocationRewards.TryGetValue(locationManager.CurrentLocation.data.baseLocationData.type, out rewards))
            {
                foreach (KeyValuePair<ResourceType, int> reward in rewards)
                {
                    ApplicationManager.instance.gameManager.resourceManager.AddResources(reward.Key, reward.Value, true);
                }
            }

            ApplicationManager.instance.listenerManager.TriggerEvent(ListenerName.CompletedZone, locationManager.currentLocationIndex.ToString());
        }
    }

    public override void Reset()
    {
        base.Reset();
        currentEncounters = 0;
        ApplicationManager.instance.gameManager.locationManager.ResetZoneProgress();
    }
}
