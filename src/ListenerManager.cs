using System;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.Events;

/// <summary>
/// Event bus keyed by ListenerName. Handlers take no argument or the event's string parameter;
/// TriggerEvent calls both kinds, in the order they started listening.
/// </summary>
public class ListenerManager : MonoBehaviour
{
    private Dictionary<ListenerName, List<UnityAction>> listeners = new Dictionary<ListenerName, List<UnityAction>>();
    private Dictionary<ListenerName, List<UnityAction<string>>> paramListeners = new Dictionary<ListenerName, List<UnityAction<string>>>();

    public void StartListening(ListenerName eventName, UnityAction listener)
    {
        if (!listeners.ContainsKey(eventName))
        {
            listeners.Add(eventName, new List<UnityAction>());
        }
        listeners[eventName].Add(listener);
    }

    public void StartListening(ListenerName eventName, UnityAction<string> listener)
    {
        if (!paramListeners.ContainsKey(eventName))
        {
            paramListeners.Add(eventName, new List<UnityAction<string>>());
        }
        paramListeners[eventName].Add(listener);
    }

    /// <summary>
    /// This manager outlives the scenes and nobody stops listening, so handlers of objects that
    /// were destroyed with their scene are dropped here instead of being called.
    /// </summary>
    public void TriggerEvent(ListenerName eventName, string param = null)
    {
        if (listeners.ContainsKey(eventName))
        {
            listeners[eventName].RemoveAll(IsDestroyed);
            foreach (UnityAction listener in listeners[eventName].ToArray())
            {
                listener();
            }
        }

        if (paramListeners.ContainsKey(eventName))
        {
            paramListeners[eventName].RemoveAll(IsDestroyed);
            foreach (UnityAction<string> listener in paramListeners[eventName].ToArray())
            {
                listener(param);
            }
        }
    }

    private static bool IsDestroyed(Delegate listener)
    {
        UnityEngine.Object target = listener.Target as UnityEngine.Object;
        return target is UnityEngine.Object && target == null;
    }
}
