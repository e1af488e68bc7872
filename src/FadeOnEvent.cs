/*
 * Fades a RawImage's alpha along fadeCurve over timeToRun seconds when the configured event fires
 * or Trigger is called. It then runs an optional callback and, by default, deactivates its
 * GameObject. living false means a fade is running, and Update advances the timer each frame until
 * it passes timeToRun.
 */
using UnityEngine;
using UnityEngine.UI;

public class FadeOnEvent : MonoBehaviour
{
    float timer;
    public float timeToRun;
    public AnimationCurve fadeCurve;
    public bool disableOnComplete = true;
    bool living = true;
    RawImage rawImage;
    Button btn;

    public delegate void DoOnCompleteDelegate();
    public DoOnCompleteDelegate doOnComplete;

    public ListenerName trigger;

    private void Awake()
    {
        rawImage = GetComponent<RawImage>();
        // With the timer already past timeToRun, nothing runs until a trigger sets it back to
        // zero.
        timer = timeToRun + 1f;
    }

    void Start()
    {
        ApplicationManager.instance.listenerManager.StartListening(trigger, Triggered);
    }

    private void OnEnable()
    {
        // Enabling again drops a fade that was cut off by disabling, so the fade does not resume.
        living = true;
    }

    public void Trigger(DoOnCompleteDelegate callback)
    {
        doOnComplete = callback;
        Triggered();
    }

    void Triggered()
    {
        living = false;
        timer = 0f;
        SetColor();
    }

    void SetColor()
    {
        var color = rawImage.color;
        // The curve is read in seconds from 0 to slightly past timeToRun, because the last step
        // can overshoot by one frame.
        color.a = fadeCurve.Evaluate(timer);
        rawImage.color = color;
    }

    void Update()
    {
        if (!living)
        {
            if (timer <= timeToRun)
            {
                timer += Time.deltaTime;
                SetColor();
            }
            else
            {
                living = true;
                if(doOnComplete != null)
                {
                    doOnComplete();
                }
                if (disableOnComplete)
                {
                    gameObject.SetActive(false);
                }
            }
        }
    }
}
