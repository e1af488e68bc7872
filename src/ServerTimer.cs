using System;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using TMPro;

/// <summary>
/// A countdown kept in step with a timer on the server under timerKey. timer is the time left;
/// started is set once it runs, complete when it reaches zero, and ready while it can be started
/// again. When it completes, doOnComplete runs; a repeating timer then starts over, any other drops
/// its callbacks and, when it had any, tells the server it is done (an owner that comes later does).
/// </summary>
public class ServerTimer : MonoBehaviour
{
    public string timerKey;
    public float totalTime;
    public float timer;

    public bool started;
    public bool complete;
    public bool ready = true;
    public bool repeat;

    public Image progressImage;
    public TextMeshProUGUI timeDisplay;

    public List<Action> doOnComplete = new List<Action>();

    void Update()
    {
        if (!started || complete)
        {
            return;
        }

        timer -= Time.deltaTime;
        if (timer <= 0)
        {
            Complete();
        }
        else
        {
            ShowTime();
        }
    }

    /// <summary>
    /// Starts the countdown from the full time.
    /// </summary>
    public void ResetTimer()
    {
        timer = totalTime;
        started = true;
        complete = false;
        ready = false;
        ShowTime();
    }

    /// <summary>
    /// Ends the countdown now, also when finished early.
    /// </summary>
    public void Complete()
    {
        timer = 0;
        complete = true;
        ready = true;
        ShowTime();

        if (!repeat && doOnComplete.Count > 0)
        {
            ApplicationManager.instance.gameManager.serverTimerManager.CompleteServerTimer(timerKey);
        }

        List<Action> actions = new List<Action>(doOnComplete);
        if (!repeat)
        {
            doOnComplete.Clear();
        }
        foreach (Action action in actions)
        {
            action();
        }

        if (repeat)
        {
            ResetTimer();
        }
    }

    /// <summary>
    /// Takes the seconds the server says have passed since the timer started. A timer that ran out
    /// meanwhile completes now, so a timer loaded already done is complete for its owner to act on.
    /// </summary>
    public void ReadUpdateFromServer()
    {
        started = true;
        timer = totalTime - ApplicationManager.instance.gameManager.serverTimerManager.GetSecondsSinceStart(timerKey);
        if (timer > 0)
        {
            complete = false;
            ready = false;
            ShowTime();
        }
        else if (!complete)
        {
            Complete();
        }
        else
        {
            timer = 0;
        }
    }

    void ShowTime()
    {
        if (progressImage != null && totalTime > 0)
        {
            progressImage.fillAmount = 1 - timer / totalTime;
        }
        if (timeDisplay != null)
        {
            timeDisplay.text = TimeSpan.FromSeconds(Math.Ceiling(timer)).ToString();
        }
    }
}
