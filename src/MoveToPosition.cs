using UnityEngine;

/// <summary>
/// Flies the object to a target point at speed; on arrival a pooled object turns off (back to
/// ObjectPoolManager) and any other is destroyed.
/// </summary>
public class MoveToPosition : MonoBehaviour
{
    public bool pooled;
    public float speed = 10f;

    private Vector3 target;
    private bool moving;

    /// <summary>
    /// target is local to the object's parent.
    /// </summary>
    public void SetTargetLocation(Vector2 targetLocation)
    {
        target = targetLocation;
        moving = true;
    }

    private void Update()
    {
        if (!moving)
        {
            return;
        }

        transform.localPosition = Vector3.MoveTowards(transform.localPosition, target, speed * Time.deltaTime);
        if (transform.localPosition == target)
        {
            moving = false;
            if (pooled)
            {
                gameObject.SetActive(false);
            }
            else
            {
                Destroy(gameObject);
            }
        }
    }
}
