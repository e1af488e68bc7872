/*
 * Keeps a registry of ServerTimer components by key, along with the elapsed seconds the server
 * last reported for each key. Timers come from the inspector list at Start or are created when a
 * key is first seen. Starting and completing a timer are passed to the server manager. Server
 * updates go through SetServerTime, which stores the elapsed value before telling the timer to
 * refresh.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

public class ServerTimerManager : MonoBehaviour
{
    /// <summary>
    /// Last elapsed seconds reported for each timer key; GetSecondsSinceStart reads it.
    /// </summary>
    private Dictionary<string, float> ServerTimes = new Dictionary<string, float>();
    public Dictionary<string, ServerTimer > ServerTimers = new Dictionary< string, ServerTimer>();

    public Transform timerParent;
    public List<ServerTimer> timerList;

    private void Start()
    {
        foreach (ServerTimer st in timerList)
        {
            // When the inspector list has two entries with the same key, the first one is kept and
            // the second is skipped.
            this.AddServerTimer(st);
        }
    }

    public void AddServerTimer(ServerTimer timer)
    {
        if (ServerTimers.ContainsKey(timer.timerKey))
        {
            return;
        }

        this.ServerTimers.Add(timer.timerKey, timer);
    }

    /// <summary>
    /// If the key already exists, the existing timer is returned and the duration passed in is
    /// ignored.
    /// </summary>
    public ServerTimer AddNewServerTimer(string timerKey, float duration)
    {
        if (!this.ServerTimers.ContainsKey(timerKey))
        {
            GameObject newTimer = new GameObject();
            newTimer.name = timerKey;

            newTimer.transform.SetParent(timerParent);
            ServerTimer timer = newTimer.AddComponent<ServerTimer>();
            timer.started = false;
            timer.timerKey = timerKey;
            timer.totalTime = duration;

            this.AddServerTimer(timer);
        }

        return this.ServerTimers[timerKey];
    }

    public void StartServerTimer(string timerKey)
    {
        if (this.ServerTimers.ContainsKey(timerKey) && this.ServerTimers[timerKey].ready)
        {
            // The duration is cast to int for the server, so 90.7 seconds is sent as 90.
            ApplicationManager.instance.serverManager.StartServerTimer(timerKey, (int)this.ServerTimers[timerKey].totalTime);
            this.ServerTimers[timerKey].ResetTimer();
            // Records 0 elapsed seconds right away, so the local timer starts from zero before any
            // server reply.
            this.SetServerTime(timerKey, 0, this.ServerTimers[timerKey].totalTime);
        }
    }

    public void CompleteServerTimer(string timerKey)
    {
        if (this.ServerTimers.ContainsKey(timerKey) && this.ServerTimers[timerKey].complete)
        {
            ApplicationManager.instance.serverManager.CompleteServerTimer(timerKey);
        }
    }

    public void SetServerTime(string timerKey, float secondsSince, float duration)
    {
        if (timerKey == null)
        {
            return;
        }

		if(!this.ServerTimers.ContainsKey(timerKey))
		{
            // A key the server knows about but this manager does not gets a new timer built with
            // the reported duration.
            this.AddNewServerTimer(timerKey, duration);
		}

        if (!this.ServerTimes.ContainsKey(timerKey))
        {
            this.ServerTimes.Add(timerKey, secondsSince);
        }
        else
        {
            this.ServerTimes[timerKey] = secondsSince;
        }

        this.ServerTimers[timerKey].ReadUpdateFromServer();
    }

    public float GetSecondsSinceStart(string timerKey) 
    {
        if (this.ServerTimes.ContainsKey(timerKey))
        {
            return this.ServerTimes[timerKey];
        }

        // -1 tells callers that no server time has been recorded for this key; a null key makes
        // the dictionary throw.
        return -1;
    }
}
