// Stand-in for the Unity engine's Component, Behaviour and MonoBehaviour (headless): the per-script lifecycle state
// (Awake once, OnEnable/OnDisable with activation, Start before the first Update).

namespace UnityEngine
{
    public class Component : Object
    {
        internal GameObject owner;

        public GameObject gameObject => owner;

        public Transform transform => owner.transform;

        public override string name { get => owner.name; set => owner.name = value; }

        public T GetComponent<T>() => owner.GetComponent<T>();

        public T[] GetComponentsInChildren<T>(bool includeInactive = false) => owner.GetComponentsInChildren<T>(includeInactive);
    }

    public class Behaviour : Component
    {
        [SerializeField] bool m_Enabled = true;

        public bool enabled
        {
            get => m_Enabled;
            set
            {
                if (m_Enabled == value) return;
                m_Enabled = value;
                if (this is MonoBehaviour mb) mb.Refresh();
            }
        }

        public bool isActiveAndEnabled => m_Enabled && owner.activeInHierarchy;
    }

    public class MonoBehaviour : Behaviour
    {
        internal bool awoken, onEnabled, started, startQueued;

        // Brings the messages in line with the state: Awake on first activation, then OnEnable/OnDisable.
        internal void Refresh()
        {
            if (destroyed || EngineLoop.loading) return;
            bool live = gameObject.IsLiveActive;
            if (live && !awoken)
            {
                awoken = true;
                EngineLoop.Send(this, m => m.Awake);
                live = !destroyed && gameObject.IsLiveActive;
            }
            bool on = live && enabled;
            if (on && !onEnabled)
            {
                onEnabled = true;
                EngineLoop.Send(this, m => m.OnEnable);
                if (!started && !startQueued) EngineLoop.QueueStart(this);
            }
            else if (!on && onEnabled)
            {
                onEnabled = false;
                EngineLoop.Send(this, m => m.OnDisable);
            }
        }
    }
}
