// Stand-in for the Unity engine's base object, ScriptableObject and blank assets (headless, no renderer):
// fake null after Destroy, deferred Destroy, Instantiate as a deep copy of the serialized state.
using System;

namespace UnityEngine
{
    public class Object
    {
        static int nextId;
        readonly int instanceId = System.Threading.Interlocked.Decrement(ref nextId);
        internal bool destroyed;
        string objectName = "";

        public virtual string name { get => objectName; set => objectName = value; }

        public int GetInstanceID() => instanceId;

        static bool IsNull(Object o) => ReferenceEquals(o, null) || o.destroyed;

        public static bool operator ==(Object x, Object y)
        {
            bool xNull = IsNull(x), yNull = IsNull(y);
            if (xNull || yNull) return xNull && yNull;
            return ReferenceEquals(x, y);
        }

        public static bool operator !=(Object x, Object y) => !(x == y);

        public static implicit operator bool(Object exists) => !IsNull(exists);

        public override bool Equals(object other)
        {
            if (other != null && !(other is Object)) return false;
            return this == (Object)other;
        }

        public override int GetHashCode() => instanceId;

        public override string ToString() => $"{name} ({GetType().FullName})";

        // Destroyed at the end of the frame; until then it stays non-null.
        public static void Destroy(Object obj)
        {
            if (IsNull(obj)) return;
            EngineLoop.QueueDestroy(obj);
        }

        public static void DontDestroyOnLoad(Object target)
        {
            GameObject go = target as GameObject ?? (target as Component)?.gameObject;
            if (go == null) return;
            if (go.transform.parent != null)
            {
                Debug.LogWarning("DontDestroyOnLoad only works for root GameObjects or components on root GameObjects.");
                return;
            }
            go.dontDestroyOnLoad = true;
        }

        public static T Instantiate<T>(T original) where T : Object => Instantiate(original, null);

        public static T Instantiate<T>(T original, Transform parent) where T : Object
        {
            if (IsNull(original)) throw new ArgumentException("The Object you want to instantiate is null.");
            return (T)Cloner.Clone(original, parent);
        }
    }

    public class ScriptableObject : Object
    {
        /// <summary>
        /// Only the constructor runs here; Unity also calls Awake and OnEnable on a newly created
        /// ScriptableObject.
        /// </summary>
        public static ScriptableObject CreateInstance(Type type) => (ScriptableObject)Activator.CreateInstance(type);

        public static T CreateInstance<T>() where T : ScriptableObject => (T)CreateInstance(typeof(T));
    }

    // Blank assets: no pixels, glyphs or samples headless.
    public class Sprite : Object { }
    public class Font : Object { }
    public class AudioClip : Object { }
    public class RuntimeAnimatorController : Object { }
    public class AnimatorOverrideController : RuntimeAnimatorController { }
}
