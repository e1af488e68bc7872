// Stand-in for the Unity engine's UnityEvent and UnityAction (headless): runtime listeners, which a copy made by
// Instantiate starts without, as in Unity; and the persistent calls a scene or prefab holds (a method with no
// parameters on a serialized target), which the copy keeps, remapped to its own objects.
using System;
using System.Collections.Generic;

namespace UnityEngine.Events
{
    public delegate void UnityAction();
    public delegate void UnityAction<T0>(T0 arg0);

    [Serializable]
    public abstract class UnityEventBase
    {
        [NonSerialized] internal readonly List<Delegate> listeners = new List<Delegate>();
        [SerializeField] List<PersistentCall> m_PersistentCalls = new List<PersistentCall>();

        // For scene builders, as the editor's UnityEventTools.AddVoidPersistentListener sets it up.
        public void AddPersistentListener(Object target, string methodName)
            => m_PersistentCalls.Add(new PersistentCall { target = target, methodName = methodName });

        internal void InvokePersistent()
        {
            foreach (PersistentCall call in m_PersistentCalls.ToArray())
                if (call.target != null) ((Action)Delegate.CreateDelegate(typeof(Action), call.target, call.methodName))();
        }

        // Listeners added while invoking are called from the next Invoke on.
        internal Delegate[] Snapshot() => listeners.ToArray();
    }

    [Serializable]
    public class PersistentCall
    {
        public Object target;
        public string methodName;
    }

    [Serializable]
    public class UnityEvent : UnityEventBase
    {
        public void AddListener(UnityAction call) => listeners.Add(call);

        public void Invoke()
        {
            InvokePersistent();
            foreach (Delegate d in Snapshot()) ((UnityAction)d)();
        }
    }

    [Serializable]
    public class UnityEvent<T0> : UnityEventBase
    {
        public void AddListener(UnityAction<T0> call) => listeners.Add(call);

        public void Invoke(T0 arg0)
        {
            foreach (Delegate d in Snapshot()) ((UnityAction<T0>)d)(arg0);
        }
    }
}
