// The scene loader's part that Unity's serializer plays: after a scene is built, every public reference field still
// null gets a blank placeholder named after the field, and null strings, lists, arrays and [Serializable] objects
// get empty values. A builder names the fields the code tests for null with Leave.
using System;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using TMPro;
using UnityEngine;
using UnityEngine.UI;
using Object = UnityEngine.Object;

public static class Placeholders
{
    static readonly Dictionary<Component, HashSet<string>> left = new Dictionary<Component, HashSet<string>>(ReferenceEqualityComparer.Instance);

    // Keeps these fields of c null (the code makes something itself when they are).
    public static void Leave(Component c, params string[] fieldNames)
    {
        if (!left.TryGetValue(c, out HashSet<string> names)) left[c] = names = new HashSet<string>();
        names.UnionWith(fieldNames);
    }

    // The hook run after each scene's builder: the scene's objects and prefabs.
    public static void Fill()
    {
        foreach (GameObject go in EngineLoop.SceneObjects.ToArray())
            foreach (Component c in go.GetComponents<Component>())
                Fill(c, true);
        left.Clear();
    }

    // References only on the scene's own components; a placeholder component or asset just gets the empty values.
    static void Fill(Object c, bool references)
    {
        HashSet<string> keep = null;
        if (c is Component component) left.TryGetValue(component, out keep);
        foreach (FieldInfo f in c.GetType().GetFields(BindingFlags.Instance | BindingFlags.Public))
        {
            if (f.IsInitOnly || f.IsDefined(typeof(NonSerializedAttribute)) || (keep != null && keep.Contains(f.Name))) continue;
            object value = f.GetValue(c);
            Type type = f.FieldType;
            if (typeof(Object).IsAssignableFrom(type))
            {
                if (references && value as Object == null && !f.IsDefined(typeof(HideInInspector)))
                    f.SetValue(c, Make((Component)c, f.Name, type));
            }
            else if (value == null) f.SetValue(c, Empty(type));
        }
    }

    static object Empty(Type type)
    {
        if (type == typeof(string)) return "";
        if (type.IsArray) return Array.CreateInstance(type.GetElementType(), 0);
        if (type.IsGenericType && type.GetGenericTypeDefinition() == typeof(List<>)) return Activator.CreateInstance(type);
        if (type.IsClass && !type.IsAbstract && type.IsDefined(typeof(SerializableAttribute), false)
            && !(type.Namespace ?? "").StartsWith("System") && type.GetConstructor(Type.EmptyTypes) != null)
            return Activator.CreateInstance(type);
        return null;
    }

    static Object Make(Component owner, string name, Type type)
    {
        if (type == typeof(TMP_Text)) type = typeof(TextMeshProUGUI);
        if (type == typeof(Graphic) || type == typeof(MaskableGraphic)) type = typeof(Image);
        if (type.IsAbstract || type == typeof(Object) || type == typeof(Component)) return null;
        if (type == typeof(GameObject) || typeof(Component).IsAssignableFrom(type))
        {
            var child = new GameObject(name);
            child.transform.SetParent(owner.transform, false);
            if (type == typeof(GameObject)) return child;
            Component made = child.AddComponent(type);
            Fill(made, false);
            // A blank script stays asleep: it is there to be referenced, not to run unwired.
            if (made is MonoBehaviour) child.SetActive(false);
            return made;
        }
        Object asset = typeof(ScriptableObject).IsAssignableFrom(type)
            ? ScriptableObject.CreateInstance(type)
            : (Object)Activator.CreateInstance(type);
        asset.name = name;
        // A blank asset as the serializer loads one: empty strings and lists, not null.
        if (asset is ScriptableObject) Fill(asset, false);
        return asset;
    }
}
