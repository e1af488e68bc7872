using UnityEngine;

/// <summary>
/// Loot on the ground of the adventure screen: it falls to groundHeight and waits to be tapped.
/// A tap collects its resource, or an item for the item loot; untapped, it goes after lifeTime
/// seconds. Either way it turns off, which hands it back to ObjectPoolManager.
/// </summary>
public class TappableObject : MonoBehaviour
{
    public TappableObjectData data;
    public SpriteRenderer spriteRenderer;
    public float fallSpeed = 5f;
    public float groundHeight = 0f;
    public float lifeTime = 10f;

    private float timer;

    public void SetData(TappableObjectData _data)
    {
        data = _data;
        spriteRenderer.sprite = data.sprite;
        timer = 0;
    }

    public void SetPosition(Vector3 position)
    {
        transform.localPosition = position;
    }

    private void Update()
    {
        Vector3 position = transform.localPosition;
        if (position.y > groundHeight)
        {
            transform.localPosition = new Vector3(position.x, Mathf.Max(groundHeight, position.y - fallSpeed * Time.deltaTime), position.z);
        }

        timer += Time.deltaTime;
        if (timer >= lifeTime)
        {
            Remove();
        }
    }

    public void Clicked()
    {
        if (data == ApplicationManager.instance.gameManager.tapObjectManager.itemTapObjectData)
        {
            ApplicationManager.instance.gameManager.itemManager.GetRandomItem();
        }
        else
        {
            ResourceManager resourceManager = ApplicationManager.instance.gameManager.resourceManager;
            ApplicationManager.instance.audioManager.PlaySound(resourceManager.ResourceSounds[data.resourceType]);
            resourceManager.AddResources(data.resourceType, data.rewardAmt, true, transform.localPosition);
        }

        Remove();
    }

    private void Remove()
    {
        ApplicationManager.instance.gameManager.tapObjectManager.CurrentSpawnedObjects.Remove(gameObject);
        gameObject.SetActive(false);
    }
}
