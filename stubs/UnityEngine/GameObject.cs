// Stand-in for UnityEngine.GameObject: a named, activatable node holding components, with a RectTransform
// as its transform. GetComponent<T>() adds a blank T when the object has none (scenes and prefabs are not
// written, so objects start blank). MakePrefab turns an object into an out-of-scene prefab asset.
using System;
using System.Collections.Generic;

namespace UnityEngine;

public sealed class GameObject : Object
{
    internal readonly List<Component> components = new List<Component>();
    internal bool selfActive = true;
    /// <summary>True for a prefab asset (and while a clone is being built): out of the scene, no messages.</summary>
    internal bool asset;
    internal bool destroyed;

    public GameObject() : this("New Game Object")
    {
    }

    public GameObject(string name)
    {
        this.name = name;
        transform = new RectTransform();
        Attach(transform);
        EngineLoop.objects.Add(this);
    }

    public Transform transform { get; }

    public GameObject gameObject => this;

    public bool activeSelf => selfActive;

    public bool activeInHierarchy => selfActive && (transform.parent == null || transform.parent.gameObject.activeInHierarchy);

    /// <summary>In the loaded scene: not destroyed and not (under) a prefab asset.</summary>
    internal bool InWorld
    {
        get
        {
            Transform root = transform;
            while (root.parent != null)
            {
                root = root.parent;
            }
            return !destroyed && !root.gameObject.asset;
        }
    }

    public void SetActive(bool value)
    {
        if (selfActive == value)
        {
            return;
        }
        selfActive = value;
        RefreshTree();
    }

    /// <summary>The first component assignable to T; when there is none, a blank T is added and returned.</summary>
    public T GetComponent<T>() where T : Component
    {
        return Existing<T>() ?? AddComponent<T>();
    }

    public T AddComponent<T>() where T : Component
    {
        return (T)AddComponent(typeof(T));
    }

    public Component AddComponent(Type type)
    {
        var component = (Component)Activator.CreateInstance(type, true);
        Attach(component);
        (component as MonoBehaviour)?.Refresh();
        return component;
    }

    public Component[] GetComponents()
    {
        return components.ToArray();
    }

    /// <summary>Calls the named parameterless method on every MonoBehaviour of this object.</summary>
    public void SendMessage(string methodName)
    {
        bool received = false;
        foreach (Component component in components.ToArray())
        {
            if (component is MonoBehaviour behaviour && behaviour.Call(methodName, out _))
            {
                received = true;
            }
        }
        if (!received)
        {
            Debug.Log("SendMessage " + methodName + " has no receiver on " + name);
        }
    }

    /// <summary>An active object of the loaded scene with that name, anywhere in the hierarchy, or null.</summary>
    public static GameObject Find(string name)
    {
        foreach (GameObject go in EngineLoop.objects)
        {
            if (go.name == name && go.activeInHierarchy && go.InWorld)
            {
                return go;
            }
        }
        return null;
    }

    /// <summary>Makes this root object and its subtree a prefab asset: out of the scene, left alone by scene loads.</summary>
    public void MakePrefab()
    {
        asset = true;
        RefreshTree();
    }

    internal T Existing<T>() where T : Component
    {
        foreach (Component component in components)
        {
            if (component is T found)
            {
                return found;
            }
        }
        return null;
    }

    internal void Attach(Component component)
    {
        component.gameObject = this;
        components.Add(component);
        if (component is MonoBehaviour behaviour)
        {
            EngineLoop.behaviours.Add(behaviour);
        }
    }

    /// <summary>Brings the messages of this subtree's scripts up to date with its active state.</summary>
    internal void RefreshTree()
    {
        foreach (Component component in components.ToArray())
        {
            (component as MonoBehaviour)?.Refresh();
        }
        foreach (Transform child in transform.children.ToArray())
        {
            child.gameObject.RefreshTree();
        }
    }

    internal void DestroyTree()
    {
        if (destroyed)
        {
            return;
        }
        transform.Detach();
        Unload();
    }

    private void Unload()
    {
        destroyed = true;
        EngineLoop.objects.Remove(this);
        foreach (Component component in components.ToArray())
        {
            if (component is MonoBehaviour behaviour)
            {
                behaviour.Unload();
            }
        }
        foreach (Transform child in transform.children.ToArray())
        {
            child.gameObject.Unload();
        }
    }
}
