/*
 * Slides a panel into its authored local position each time it is enabled. Awake records that
 * position as finalPos. SetPos places the panel at finalPos minus the curve value at
 * timer/timeToRun times the panel's width and height. With a width of 200 and a curve of 1 at the
 * start and 0 at the end, the panel enters from 200 units to the left.
 */
using UnityEngine;

public class SlideOnEnable : MonoBehaviour
{
    float timer;
    public float timeToRun;
    public AnimationCurve xMovement;
    public AnimationCurve yMovement;
    public Vector2 finalPos;


    void Awake()
    {
        finalPos = transform.localPosition;
        timer = 0.0f;
        SetPos();
    }

    void OnEnable()
    {
        timer = 0.0f;
        SetPos();
    }
    void OnDisable()
    {
        timer = 0.0f;
        SetPos();
    }

    void SetPos()
    {
        transform.localPosition = new Vector2(finalPos.x - xMovement.Evaluate(timer/ timeToRun) * GetComponent<RectTransform>().rect.width, 
                                              finalPos.y - yMovement.Evaluate(timer / timeToRun) * GetComponent<RectTransform>().rect.height);
    }
    // Update is called once per frame
    void Update()
    {
        if(timer <= timeToRun)
        {
            timer += Time.deltaTime;
            SetPos();
        }
    }
}
