/*
 * A task whose progress is the player's current total of one resource type, read live from the
 * resource manager.
 */
using UnityEngine;

[CreateAssetMenu]
public class ResourceCollectionTaskData : TaskData
{
    public ResourceType resourceType;

    public void init(ResourceCollectionTaskData baseData)
    {
        base.init(baseData);
        resourceType = baseData.resourceType;
        currentAmountDelegate = getCurrentAmount;
    }

    public int getCurrentAmount()
    {
        // This reports the whole stock, including anything held before the task began.
        return ApplicationManager.instance.gameManager.resourceManager.CurrentResources[resourceType];
    }
}
