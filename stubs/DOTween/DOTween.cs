// Stand-in for DOTween's static DOTween class: makes sequences and generic tweens (float, Vector3,
// Color through a getter and a setter) and kills, pauses or resumes running tweens by id or target.
using System;
using UnityEngine;

namespace DG.Tweening;

public static class DOTween
{
    public static Sequence Sequence() => new Sequence();

    public static Tweener To(DOGetter<float> getter, DOSetter<float> setter, float endValue, float duration)
    {
        return Float(null, () => getter(), v => setter(v), endValue, duration);
    }

    public static Tweener To(DOGetter<Vector3> getter, DOSetter<Vector3> setter, Vector3 endValue, float duration)
    {
        return Vector(null, () => getter(), v => setter(v), endValue, duration);
    }

    public static Tweener To(DOGetter<Color> getter, DOSetter<Color> setter, Color endValue, float duration)
    {
        return Colour(null, () => getter(), c => setter(c), endValue, duration);
    }

    /// <summary>Kills the running tweens whose id or target equals targetOrId; with complete, each
    /// first jumps to its end and completes. Returns how many were killed.</summary>
    public static int Kill(object targetOrId, bool complete = false)
    {
        int n = 0;
        foreach (Tween t in Matching(targetOrId))
        {
            if (t.killed) continue;
            if (complete) t.GoTo(t.duration);
            TweenDriver.Kill(t);
            n++;
        }
        return n;
    }

    /// <summary>Pauses the matching tweens where they are; returns how many were playing.</summary>
    public static int Pause(object targetOrId)
    {
        int n = 0;
        foreach (Tween t in Matching(targetOrId))
        {
            if (!t.paused) n++;
            t.paused = true;
        }
        return n;
    }

    /// <summary>Resumes the matching paused tweens; returns how many were paused.</summary>
    public static int Play(object targetOrId)
    {
        int n = 0;
        foreach (Tween t in Matching(targetOrId))
        {
            if (t.paused) n++;
            t.paused = false;
        }
        return n;
    }

    /// <summary>Running top-level tweens (not nested in a sequence) with that id or target.</summary>
    static Tween[] Matching(object targetOrId)
    {
        if (targetOrId == null) return Array.Empty<Tween>();
        return TweenDriver.active.FindAll(t => targetOrId.Equals(t.id) || targetOrId.Equals(t.target)).ToArray();
    }

    internal static Tweener Float(object target, Func<float> get, Action<float> set, float end, float duration, bool snap = false)
    {
        return new Tweener(target, duration, () =>
        {
            float a = get();
            return p =>
            {
                float v = p == 1f ? end : a + (end - a) * p;
                set(snap ? MathF.Round(v) : v);
            };
        });
    }

    internal static Tweener Colour(object target, Func<Color> get, Action<Color> set, Color end, float duration)
    {
        return new Tweener(target, duration, () =>
        {
            Color a = get();
            return p => set(p == 1f ? end : Color.Lerp(a, end, p));
        });
    }

    internal static Tweener Vector(object target, Func<Vector3> get, Action<Vector3> set, Vector3 end, float duration, bool snap = false)
    {
        return new Tweener(target, duration, () =>
        {
            Vector3 a = get();
            return p =>
            {
                Vector3 v = p == 1f ? end : Vector3.Lerp(a, end, p);
                set(snap ? new Vector3(MathF.Round(v.x), MathF.Round(v.y), MathF.Round(v.z)) : v);
            };
        });
    }
}
