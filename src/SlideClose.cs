using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// Button that slides Panel out along the same curves SlideOnEnable uses, then deactivates it.
/// </summary>
public class SlideClose : MonoBehaviour
{
    float timer;
    public float timeToRun;
    public AnimationCurve xMovement;
    public AnimationCurve yMovement;
    public Vector2 finalPos;
    public Transform Panel;
    Button btn;

    bool living = true;

    void Awake()
    {
        // Starting past timeToRun keeps the slide idle until a click resets the timer.
        timer = timeToRun + 1.0f;
    }
    // Start is called before the first frame update
    void Start()
    {
        btn = GetComponent<Button>();
        if(btn != null)
            btn.onClick.AddListener(Clicked);
    }
    void OnEnable()
    {
        living = true;
        btn =GetComponent<Button>();
        if (btn != null)
            btn.interactable = true;
    }

    void Clicked()
    {
        // The end position is taken from the panel's SlideOnEnable, awake once the panel shows, so
        // the exit starts where the entry finished.
        finalPos = Panel.GetComponent<SlideOnEnable>().finalPos;
        // Disabling the button stops repeated clicks from restarting the slide.
        living = false;
        timer = 0.0f;
        if (btn != null)
            btn.interactable = false;
        SetPos();
    }
    void SetPos()
    {
        // Curve values are scaled by the panel size, so a curve value of 1 moves it one full width
        // or height.
        Panel.localPosition = new Vector2(finalPos.x - xMovement.Evaluate(timer / timeToRun) * Panel.GetComponent<RectTransform>().rect.width,
            finalPos.y - yMovement.Evaluate(timer / timeToRun) * Panel.GetComponent<RectTransform>().rect.height);
    }

    // Update is called once per frame
    void Update()
    {
        if (!living)
        {
            if (timer <= timeToRun)
            {
                timer += Time.deltaTime;
                SetPos();
            }
            else
            {
                // Runs every frame once the slide has finished; OnEnable resets living when the
                // panel comes back.
                Panel.gameObject.SetActive(false);
            }
        }
    }
}
