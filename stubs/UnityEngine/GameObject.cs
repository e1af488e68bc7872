// Stand-in for the Unity engine's GameObject (headless, no renderer): components, activation over the hierarchy.
using System;
using System.Collections.Generic;

namespace UnityEngine
{
    public sealed class GameObject : Object
    {
        internal readonly List<Component> components = new List<Component>();
        internal bool activeSelfFlag = true;
        internal bool asset;
        internal bool dontDestroyOnLoad;

        public GameObject() : this("New Game Object") { }

        public GameObject(string name) : this(name, false) { }

        internal GameObject(string name, bool asset)
        {
            this.name = name;
            this.asset = asset;
            // Every object gets a RectTransform, whereas a plain Unity GameObject gets a Transform
            // and only UI objects have a RectTransform.
            Attach(new RectTransform());
            EngineLoop.Register(this);
        }

        public Transform transform => (Transform)components[0];

        public GameObject gameObject => this;

        public bool activeSelf => activeSelfFlag;

        public bool activeInHierarchy
        {
            get
            {
                for (Transform t = transform; t != null; t = t.parent)
                    if (!t.gameObject.activeSelfFlag) return false;
                return true;
            }
        }

        // Active in a live (non-prefab) hierarchy: the state in which components get their messages.
        internal bool IsLiveActive => activeInHierarchy && !transform.root.gameObject.asset;

        public void SetActive(bool value)
        {
            if (activeSelfFlag == value) return;
            activeSelfFlag = value;
            EngineLoop.RefreshTree(this);
        }

        internal T Attach<T>(T c) where T : Component
        {
            c.owner = this;
            components.Add(c);
            return c;
        }

        public T AddComponent<T>() where T : Component => (T)AddComponent(typeof(T));

        public Component AddComponent(Type componentType)
        {
            if (typeof(Transform).IsAssignableFrom(componentType)) return transform;
            foreach (RequireComponent req in componentType.GetCustomAttributes(typeof(RequireComponent), true))
                if (GetComponent(req.m_Type0) == null) AddComponent(req.m_Type0);
            // DisallowMultipleComponent is not checked, so a second copy is always added, whereas
            // Unity refuses it.
            Component c = Attach((Component)Activator.CreateInstance(componentType));
            if (c is MonoBehaviour mb)
            {
                EngineLoop.Track(mb);
                mb.Refresh();
            }
            return c;
        }

        public T GetComponent<T>()
        {
            foreach (Component c in components)
                if (c is T t && !c.destroyed) return t;
            return default;
        }

        public Component GetComponent(Type type)
        {
            foreach (Component c in components)
                if (type.IsInstanceOfType(c) && !c.destroyed) return c;
            return null;
        }

        public T[] GetComponents<T>()
        {
            var list = new List<T>();
            foreach (Component c in components)
                if (c is T t && !c.destroyed) list.Add(t);
            return list.ToArray();
        }

        public T[] GetComponentsInChildren<T>(bool includeInactive = false)
        {
            var list = new List<T>();
            if (includeInactive || activeInHierarchy) Collect(transform, list, includeInactive);
            return list.ToArray();
        }

        static void Collect<T>(Transform t, List<T> list, bool includeInactive)
        {
            foreach (Component c in t.gameObject.components)
                if (c is T found && !c.destroyed) list.Add(found);
            foreach (Transform child in t.children)
                if (includeInactive || child.gameObject.activeSelfFlag) Collect(child, list, includeInactive);
        }
    }
}
