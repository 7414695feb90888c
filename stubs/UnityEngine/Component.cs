// Stand-in for UnityEngine's Component and Behaviour: a part of a GameObject, and one that can be enabled.
// GetComponent<T>() adds a blank T to the object when it has none (see GameObject).
namespace UnityEngine;

public class Component : Object
{
    public GameObject gameObject { get; internal set; }

    public Transform transform => gameObject.transform;

    public override string name
    {
        get => gameObject != null ? gameObject.name : base.name;
        set
        {
            if (gameObject != null)
            {
                gameObject.name = value;
            }
            else
            {
                base.name = value;
            }
        }
    }

    public T GetComponent<T>() where T : Component
    {
        return gameObject.GetComponent<T>();
    }

    /// <summary>The first T on this object or its parents; if none has one, a blank T is added to this object.</summary>
    public T GetComponentInParent<T>() where T : Component
    {
        for (Transform t = transform; t != null; t = t.parent)
        {
            T found = t.gameObject.Existing<T>();
            if (found != null)
            {
                return found;
            }
        }
        return gameObject.AddComponent<T>();
    }
}

public class Behaviour : Component
{
    internal bool isEnabled = true;

    /// <summary>Flipping it on an active object calls OnEnable / OnDisable on a MonoBehaviour.</summary>
    public bool enabled
    {
        get => isEnabled;
        set
        {
            if (isEnabled == value)
            {
                return;
            }
            isEnabled = value;
            (this as MonoBehaviour)?.Refresh();
        }
    }
}
