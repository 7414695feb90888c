// Stand-in for UnityEngine's Transform and RectTransform: the parent/child tree with local position,
// rotation and scale, and the world position composed through the parents. GetChild(i) adds blank
// children named "Child<i>" when the object has fewer than i + 1 (scenes are not written, objects start blank).
using System;
using System.Collections.Generic;

namespace UnityEngine;

public class Transform : Component
{
    internal readonly List<Transform> children = new List<Transform>();
    private Transform parentTransform;

    public Vector3 localPosition { get; set; }

    public Quaternion localRotation { get; set; } = Quaternion.identity;

    public Vector3 localScale { get; set; } = Vector3.one;

    public Transform parent => parentTransform;

    public int childCount => children.Count;

    /// <summary>World position: the local position carried through every parent's scale, rotation and position.</summary>
    public Vector3 position
    {
        get => parentTransform == null ? localPosition : parentTransform.ToWorld(localPosition);
        set => localPosition = parentTransform == null ? value : parentTransform.ToLocal(value);
    }

    /// <summary>The child at index; blank children "Child&lt;i&gt;" are added up to index when missing.</summary>
    public Transform GetChild(int index)
    {
        if (index < 0)
        {
            throw new ArgumentOutOfRangeException(nameof(index));
        }
        while (children.Count <= index)
        {
            new GameObject("Child" + children.Count).transform.AttachTo(this);
        }
        return children[index];
    }

    /// <summary>Moves under p (null: the scene root) keeping the world position, as worldPositionStays does.</summary>
    public void SetParent(Transform p)
    {
        if (p == parentTransform)
        {
            return;
        }
        for (Transform t = p; t != null; t = t.parentTransform)
        {
            if (t == this)
            {
                throw new InvalidOperationException("A transform cannot be parented under itself");
            }
        }
        Vector3 world = position;
        Detach();
        if (p != null)
        {
            AttachTo(p);
        }
        position = world;
        gameObject.RefreshTree();
    }

    public void SetSiblingIndex(int index)
    {
        if (parentTransform == null)
        {
            return;
        }
        List<Transform> siblings = parentTransform.children;
        siblings.Remove(this);
        siblings.Insert(Math.Clamp(index, 0, siblings.Count), this);
    }

    internal void AttachTo(Transform p)
    {
        parentTransform = p;
        p.children.Add(this);
    }

    internal void Detach()
    {
        parentTransform?.children.Remove(this);
        parentTransform = null;
    }

    private Quaternion WorldRotation => parentTransform == null ? localRotation : parentTransform.WorldRotation * localRotation;

    private Vector3 WorldScale => parentTransform == null ? localScale : Scale(parentTransform.WorldScale, localScale);

    private Vector3 ToWorld(Vector3 local)
    {
        return position + WorldRotation * Scale(WorldScale, local);
    }

    private Vector3 ToLocal(Vector3 world)
    {
        Vector3 v = WorldRotation.Inverse * (world - position);
        Vector3 s = WorldScale;
        return new Vector3(Divide(v.x, s.x), Divide(v.y, s.y), Divide(v.z, s.z));
    }

    private static Vector3 Scale(Vector3 a, Vector3 b)
    {
        return new Vector3(a.x * b.x, a.y * b.y, a.z * b.z);
    }

    private static float Divide(float value, float scale)
    {
        return scale == 0f ? 0f : value / scale;
    }
}

public class RectTransform : Transform
{
}
