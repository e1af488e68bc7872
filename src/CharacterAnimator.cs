using UnityEngine;

/// <summary>
/// Floating number or word: rises from where it was set and fades out over the animation, then
/// turns itself off, which hands a pooled object back to ObjectPoolManager.
/// </summary>
public class CharacterAnimator : MonoBehaviour
{
    public float riseDistance = 1f;

    private SpriteRenderer spriteRenderer;
    private Vector3 startPosition;
    private Color startColor;
    private float timer;
    private float duration;
    private bool animating;

    private void Awake()
    {
        spriteRenderer = GetComponent<SpriteRenderer>();
    }

    public void SetPosition(Vector3 position)
    {
        startPosition = position;
        transform.localPosition = position;
    }

    /// <summary>
    /// The color is taken as it is now, so callers set it before starting.
    /// </summary>
    public void BeginAnimation(float time)
    {
        duration = time;
        timer = 0;
        startColor = spriteRenderer.color;
        animating = true;
    }

    private void Update()
    {
        if (!animating)
        {
            return;
        }

        timer += Time.deltaTime;
        float progress = Mathf.Min(timer / duration, 1f);
        transform.localPosition = startPosition + new Vector3(0, riseDistance * progress, 0);
        spriteRenderer.color = new Color(startColor.r, startColor.g, startColor.b, startColor.a * (1f - progress));

        if (progress >= 1f)
        {
            animating = false;
            spriteRenderer.color = startColor;
            gameObject.SetActive(false);
        }
    }
}
