using System.Collections.Generic;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;

/// <summary>
/// Clicks a list of buttons one at a time, one every clickInterval seconds, then hides a panel or
/// itself.
/// </summary>
public class ButtonClicker : MonoBehaviour
{
    private Button btn;

    //empty list of buttons to click
    public List<Button> buttonsToClick;
    public GameObject PanelToDisable;
    public bool disableOnComplete = true;
    public float clickInterval = 0.1f;
    private float timer;
    private bool started;
    int currentButtonIndex;

    // Start is called before the first frame update
    void Start()
    {
        btn = GetComponent<Button>();
        btn.onClick.AddListener(Clicked);
    }

    // Update is called once per frame
    void Update()
    {
        if(started)
        {
            timer += Time.deltaTime;
            // Strictly greater, so with 0.1 the first click lands on the first frame after 0.1
            // seconds have passed.
            if(timer > clickInterval)
            {
                timer = 0f;
                if(buttonsToClick.Count > currentButtonIndex)
                {
                    ClickButton(buttonsToClick[currentButtonIndex].gameObject);
                    currentButtonIndex++;
                }
                // Checked separately from the click so an empty list finishes on the first tick
                // without clicking anything.
                if (buttonsToClick.Count <= currentButtonIndex)
                {
                    started = false;
                    if(disableOnComplete)
                    {
                        if(PanelToDisable != null)
                        {
                            PanelToDisable.SetActive(false);
                        }
                        else
                        {
                            // With no panel given this object hides itself, which also stops
                            // Update until it is enabled again.
                            gameObject.SetActive(false);
                        }
                    }
                }
            }
            
        }
    }

    //when the button is clicked get the list of buttons then click them.
    //add a delay
    //disable after complete
    void Clicked()
    {
        // Further clicks while a run is in progress are ignored rather than restarting from the
        // first button.
        if (!started)
        {
            started = true;
            timer = 0f;
            currentButtonIndex = 0;
        }
    }

    void ClickButton(GameObject go)
    {
        PointerEventData pointer = new PointerEventData(EventSystem.current);
        // Sends a submit event, which a Button handles like a click, so the target's own onClick
        // listeners run.
        ExecuteEvents.Execute(go, pointer, ExecuteEvents.submitHandler);
    }
}
