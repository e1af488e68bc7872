// Stand-in for the Unity engine's serializer (headless): which fields are serialized (public or [SerializeField],
// of serializable types), the deep copy Instantiate makes of them, and JsonUtility over the same fields.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Reflection;
using System.Runtime.CompilerServices;

namespace UnityEngine
{
    internal static class Serialization
    {
        const int MaxDepth = 10;
        static readonly Dictionary<Type, FieldInfo[]> fieldCache = new Dictionary<Type, FieldInfo[]>();

        // Serialized instance fields of t, base class first.
        internal static FieldInfo[] Fields(Type t)
        {
            lock (fieldCache)
            {
                if (fieldCache.TryGetValue(t, out FieldInfo[] cached)) return cached;
                var chain = new List<Type>();
                for (Type b = t; b != null && b != typeof(object) && b != typeof(Object); b = b.BaseType) chain.Insert(0, b);
                var list = new List<FieldInfo>();
                foreach (Type b in chain)
                    foreach (FieldInfo f in b.GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
                        if ((f.IsPublic || f.IsDefined(typeof(SerializeField))) && !f.IsDefined(typeof(NonSerializedAttribute)) && !f.IsInitOnly && IsSerializable(f.FieldType))
                            list.Add(f);
                return fieldCache[t] = list.ToArray();
            }
        }

        internal static bool IsSerializable(Type t)
        {
            if (t.IsPrimitive || t.IsEnum || t == typeof(string) || typeof(Object).IsAssignableFrom(t)) return true;
            Type element = ElementType(t);
            if (element != null) return ElementType(element) == null && IsSerializable(element);
            return IsPlainSerializable(t);
        }

        // A [Serializable] class or struct of the game's or the engine's own (not a BCL collection or a delegate).
        internal static bool IsPlainSerializable(Type t)
            => t.IsDefined(typeof(SerializableAttribute), false) && !t.IsAbstract && !t.IsGenericTypeDefinition
               && !typeof(Delegate).IsAssignableFrom(t) && !(t.Namespace ?? "").StartsWith("System");

        // The element type of T[] or List<T>, else null.
        internal static Type ElementType(Type t)
        {
            if (t.IsArray && t.GetArrayRank() == 1) return t.GetElementType();
            if (t.IsGenericType && t.GetGenericTypeDefinition() == typeof(List<>)) return t.GetGenericArguments()[0];
            return null;
        }

        internal static object New(Type t)
            => t.IsValueType || t.GetConstructor(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic, null, Type.EmptyTypes, null) != null
                ? Activator.CreateInstance(t, true)
                : RuntimeHelpers.GetUninitializedObject(t);

        // Copies the serialized fields of from onto to. References to engine objects in map are remapped, others shared.
        internal static void CopyFields(object from, object to, Dictionary<Object, Object> map)
        {
            foreach (FieldInfo f in Fields(from.GetType())) f.SetValue(to, Copy(f.GetValue(from), map, 0));
        }

        static object Copy(object v, Dictionary<Object, Object> map, int depth)
        {
            // A null array, list or plain serializable class field stays null in the copy here;
            // Unity's serializer has no null for these, so its clone gets an empty array or list
            // or a default instance.
            if (v == null) return null;
            if (v is Object o) return map != null && map.TryGetValue(o, out Object mapped) ? mapped : o;
            Type t = v.GetType();
            if (t.IsPrimitive || t.IsEnum || v is string) return v;
            if (v is Array array)
            {
                Array copy = Array.CreateInstance(t.GetElementType(), array.Length);
                for (int i = 0; i < array.Length; i++) copy.SetValue(Copy(array.GetValue(i), map, depth), i);
                return copy;
            }
            if (v is IList list)
            {
                IList copy = (IList)Activator.CreateInstance(t);
                foreach (object item in list) copy.Add(Copy(item, map, depth));
                return copy;
            }
            if (depth >= MaxDepth) return t.IsValueType ? v : null;
            object result = t.IsValueType ? v : New(t);
            foreach (FieldInfo f in Fields(t)) f.SetValue(result, Copy(f.GetValue(v), map, depth + 1));
            return result;
        }
    }

    // Object.Instantiate: a deep copy of a hierarchy (or of one ScriptableObject/asset).
    internal static class Cloner
    {
        internal static Object Clone(Object original, Transform parent)
        {
            if (original is Component component)
            {
                CloneTree(component.gameObject, parent, out Dictionary<Object, Object> map);
                return map[component];
            }
            if (original is GameObject go) return CloneTree(go, parent, out _);
            Object copy = (Object)Serialization.New(original.GetType());
            Serialization.CopyFields(original, copy, null);
            copy.name = original.name + "(Clone)";
            return copy;
        }

        static GameObject CloneTree(GameObject original, Transform parent, out Dictionary<Object, Object> map)
        {
            map = new Dictionary<Object, Object>(ReferenceEqualityComparer.Instance);
            var pairs = new List<(Component from, Component to)>();
            GameObject root = CloneNode(original.transform, map, pairs);
            root.name = original.name + "(Clone)";
            foreach (var (from, to) in pairs) Serialization.CopyFields(from, to, map);
            if (parent != null)
            {
                root.transform.parentT = parent;
                parent.children.Add(root.transform);
            }
            EngineLoop.RefreshTree(root);   // Awake/OnEnable once the whole copy is in place
            return root;
        }

        static GameObject CloneNode(Transform from, Dictionary<Object, Object> map, List<(Component, Component)> pairs)
        {
            var go = new GameObject(from.name) { activeSelfFlag = from.gameObject.activeSelfFlag };
            Transform t = go.transform;
            t.localPosition = from.localPosition;
            t.localRotation = from.localRotation;
            t.localScale = from.localScale;
            ((RectTransform)t).sizeDelta = ((RectTransform)from).sizeDelta;
            map[from.gameObject] = go;
            map[from] = t;
            foreach (Component c in from.gameObject.components)
            {
                if (c is Transform || c.destroyed) continue;
                Component copy = go.Attach((Component)Activator.CreateInstance(c.GetType()));
                if (copy is MonoBehaviour mb) EngineLoop.Track(mb);
                map[c] = copy;
                pairs.Add((c, copy));
            }
            foreach (Transform child in from.children)
            {
                GameObject childCopy = CloneNode(child, map, pairs);
                childCopy.transform.parentT = t;
                t.children.Add(childCopy.transform);
            }
            return go;
        }
    }
}
