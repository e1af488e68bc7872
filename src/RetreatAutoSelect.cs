/*
 * Counts down after SetButtons and, once RetreatTime seconds pass, submits one retreat button
 * automatically: the second if two or more were given, else the first. DeActivate stops and resets
 * the countdown.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.EventSystems;
using TMPro;

public class RetreatAutoSelect : MonoBehaviour
{
    public int RetreatTime;
    float timer = 0.0f;
    List<GameObject> Buttons;
    bool activated = false;
    public TextMeshProUGUI TimerText;
    public TextMeshProUGUI Header1Text;
    public TextMeshProUGUI Header2Text;
    public GameObject ReviveRow;
    // Start is called before the first frame update
    void Start()
    {
    }
    public void DeActivate()
    {
        activated = false;
        timer = 0.0f;
    }
    // Update is called once per frame
    void Update()
    {
        if (!activated)
            return;

        timer += Time.deltaTime;


        if (timer > RetreatTime)
        {
            PointerEventData pointer = new PointerEventData(EventSystem.current);

            if(Buttons.Count>=2)
                ExecuteEvents.Execute(Buttons[1].GetComponent<RetreatButton>().btn.gameObject, pointer, ExecuteEvents.submitHandler);
            else
                ExecuteEvents.Execute(Buttons[0].GetComponent<RetreatButton>().btn.gameObject, pointer, ExecuteEvents.submitHandler);
            // Clearing the flag stops further submits; the timer text below still updates this
            // frame.
            activated = false;
        }

        // Shows whole seconds left: a RetreatTime of 10 with timer at 3.4 truncates to 3 and shows
        // 7s.
        TimerText.text = (RetreatTime - (int)timer).ToString()+"s";
    }

    public void SetButtons(List<GameObject> _Buttons)
    {
        Buttons = _Buttons;
        timer = 0.0f;
        activated = true;
    }
}
