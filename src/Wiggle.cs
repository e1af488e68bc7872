using UnityEngine;

/// <summary>
/// Walking wobble: the object rocks left and right by up to angle degrees, once per period.
/// </summary>
public class Wiggle : MonoBehaviour
{
    public float angle = 10f;

    private float period;
    private bool loop;
    private bool animating;
    private float timer;
    private Quaternion startRotation;

    /// <summary>
    /// Starting again while already wiggling only restarts the period; the rest pose is kept.
    /// </summary>
    public void BeginAnimation(float time, bool _loop)
    {
        if (!animating)
        {
            startRotation = transform.localRotation;
        }
        period = time;
        loop = _loop;
        timer = 0;
        animating = true;
    }

    /// <summary>
    /// reset puts the object back in the pose it had when the wiggle began.
    /// </summary>
    public void Stop(bool reset)
    {
        animating = false;
        if (reset)
        {
            transform.localRotation = startRotation;
        }
    }

    private void Update()
    {
        if (!animating)
        {
            return;
        }

        timer += Time.deltaTime;
        if (timer >= period)
        {
            if (!loop)
            {
                Stop(true);
                return;
            }
            timer %= period;
        }

        // A triangle wave from the rest pose: right, back, left, back.
        float phase = (timer / period + 0.25f) % 1f;
        float tilt = angle * (1f - 4f * Mathf.Abs(phase - 0.5f));
        transform.localRotation = startRotation * Quaternion.Euler(0f, 0f, tilt);
    }
}
