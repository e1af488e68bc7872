/*
 * Makes a button unclickable for delay seconds each time it is enabled. OnEnable resets the timer
 * and disables the button, and Update adds frame time until the delay is reached, then turns the
 * button on once.
 */
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.Events;
using TMPro;

public class DelayButtonInteractable : MonoBehaviour
{
    Button btn;
    public float delay;
    float timer;
    // Start is called before the first frame update
    void Start()
    {
        btn = GetComponent<Button>();
    }

    private void OnEnable()
    {
        // Fetched here as well because OnEnable runs before Start on first activation.
        btn = GetComponent<Button>();
        btn.interactable = false;
        timer = 0f;
    }

    private void OnDisable()
    {
        btn.interactable = false;
        timer = 0f;
    }

    private void Update()
    {
        if (timer < delay)
        {
            timer += Time.deltaTime;
            // With delay 1.5 at 60 frames per second, the button turns on after about 90 frames.
            if(timer >= delay)
            {
                btn.interactable = true;
            }
        }
    }
}
