// Stand-in for UnityEngine.Object: the named base of every engine object, with Instantiate (a copy of a
// GameObject and its whole subtree) and Destroy.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Reflection;

namespace UnityEngine;

public class Object
{
    private string objectName = "";

    public virtual string name { get => objectName; set => objectName = value; }

    /// <summary>
    /// Clones a GameObject (or a Component's GameObject, returning the clone's matching component) with
    /// its children and components. Fields are copied shallowly, except that arrays and List&lt;T&gt; are
    /// copied into new ones (the clone never shares them) and references to objects inside the cloned
    /// hierarchy, also inside those collections, point at the clone's counterparts.
    /// </summary>
    public static T Instantiate<T>(T original) where T : Object
    {
        GameObject source = original as GameObject ?? (original as Component)?.gameObject;
        if (source == null)
        {
            throw new NotSupportedException("Instantiate takes a GameObject or a Component");
        }
        var map = new Dictionary<Object, Object>(ReferenceEqualityComparer.Instance);
        var pairs = new List<(Component from, Component to)>();
        GameObject clone = CloneTree(source, null, map, pairs);
        clone.name = source.name + "(Clone)";
        clone.transform.localPosition = source.transform.position;
        foreach (var (from, to) in pairs)
        {
            CopyFields(from, to, map);
        }
        clone.asset = false;
        clone.RefreshTree();
        return (T)map[original];
    }

    /// <summary>Destroys a GameObject at once: its subtree is detached, gets OnDisable and OnDestroy, and leaves the scene.</summary>
    public static void Destroy(Object obj)
    {
        if (obj is not GameObject go)
        {
            throw new NotSupportedException("Destroy takes a GameObject");
        }
        go.DestroyTree();
    }

    private static GameObject CloneTree(GameObject source, GameObject parent, Dictionary<Object, Object> map,
        List<(Component, Component)> pairs)
    {
        var copy = new GameObject(source.name);
        if (parent == null)
        {
            copy.asset = true;
        }
        else
        {
            copy.transform.AttachTo(parent.transform);
        }
        copy.selfActive = source.selfActive;
        Transform from = source.transform, to = copy.transform;
        to.localPosition = from.localPosition;
        to.localRotation = from.localRotation;
        to.localScale = from.localScale;
        map[source] = copy;
        map[from] = to;
        foreach (Component component in source.components)
        {
            if (component is Transform)
            {
                continue;
            }
            var made = (Component)Activator.CreateInstance(component.GetType(), true);
            copy.Attach(made);
            map[component] = made;
            pairs.Add((component, made));
        }
        foreach (Transform child in from.children)
        {
            CloneTree(child.gameObject, copy, map, pairs);
        }
        return copy;
    }

    private static void CopyFields(Component from, Component to, Dictionary<Object, Object> map)
    {
        if (from is Behaviour behaviour)
        {
            ((Behaviour)to).isEnabled = behaviour.isEnabled;
        }
        const BindingFlags flags = BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly;
        for (Type t = from.GetType(); t != typeof(MonoBehaviour) && t != typeof(Behaviour) && t != typeof(Component); t = t.BaseType)
        {
            foreach (FieldInfo field in t.GetFields(flags))
            {
                field.SetValue(to, Remap(field.GetValue(from), map));
            }
        }
    }

    private static object Remap(object value, Dictionary<Object, Object> map)
    {
        if (value is Object obj)
        {
            return map.TryGetValue(obj, out Object mapped) ? mapped : obj;
        }
        Type type = value?.GetType();
        if (value is Array array && array.Rank == 1)
        {
            var copy = (Array)array.Clone();
            for (int i = 0; !type.GetElementType().IsValueType && i < copy.Length; i++)
            {
                copy.SetValue(Remap(array.GetValue(i), map), i);
            }
            return copy;
        }
        if (value is IList list && type.IsGenericType && type.GetGenericTypeDefinition() == typeof(List<>))
        {
            var copy = (IList)Activator.CreateInstance(type);
            foreach (object item in list)
            {
                copy.Add(Remap(item, map));
            }
            return copy;
        }
        return value;
    }
}
