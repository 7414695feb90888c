// Stand-in for DOTween's tween types: Tween, Tweener (one value from its start to an end value) and
// Sequence (a timeline of nested tweens and callbacks), plus the driver that advances every running
// tween on UnityEngine.EngineLoop.TweenUpdate (scaled time) and kills them all on EngineLoop.Resetting.
using System;
using System.Collections.Generic;
using UnityEngine;

namespace DG.Tweening;

public delegate void TweenCallback();
public delegate T DOGetter<out T>();
public delegate void DOSetter<in T>(T pNewValue);

/// <summary>A tween: runs from the first update after it is made, then completes and is killed.</summary>
public abstract class Tween
{
    public object id;
    internal object target;
    internal float duration;
    internal float elapsed;
    internal Ease ease;
    internal bool started, completed, killed, paused, sequenced;
    internal TweenCallback onUpdate, onComplete;

    /// <summary>Moves the tween to time t (clamped to its duration) and runs its callbacks.</summary>
    internal abstract void GoTo(float t);

    /// <summary>Runs OnUpdate, then at the end auto-kills a top-level tween and runs OnComplete;
    /// a killed tween runs neither.</summary>
    internal void AfterGoTo(float t)
    {
        if (killed) return;
        onUpdate?.Invoke();
        if (t < duration || completed || killed) return;
        completed = true;
        if (!sequenced) TweenDriver.Kill(this);
        onComplete?.Invoke();
    }

    internal void KillWithNested()
    {
        killed = true;
        if (this is Sequence s)
        {
            foreach (Sequence.Item item in s.items) item.tween?.KillWithNested();
        }
    }
}

/// <summary>Tweens one value: takes its start value when it starts, reaches the end value exactly.</summary>
public class Tweener : Tween
{
    readonly Func<Action<float>> begin;
    Action<float> apply;

    /// <summary>begin reads the start value and returns the setter for an eased progress (1 = end value).</summary>
    internal Tweener(object target, float duration, Func<Action<float>> begin)
    {
        this.target = target;
        this.duration = duration;
        this.begin = begin;
        ease = Ease.OutQuad;
        TweenDriver.Add(this);
    }

    internal override void GoTo(float t)
    {
        if (killed || completed) return;
        if (!started)
        {
            started = true;
            apply = begin();
        }
        t = Math.Min(t, duration);
        elapsed = t;
        apply(t >= duration ? 1f : EaseCurve.Evaluate(ease, t / duration));
        AfterGoTo(t);
    }
}

/// <summary>A timeline of nested tweens and callbacks; nested tweens run only through it.</summary>
public sealed class Sequence : Tween
{
    internal struct Item
    {
        public float position;
        public Tween tween;
        public TweenCallback callback;
        public bool fired;
    }

    internal readonly List<Item> items = new List<Item>();

    internal Sequence()
    {
        ease = Ease.Linear;
        TweenDriver.Add(this);
    }

    /// <summary>Adds a tween or callback at a position, keeping the items in position order.</summary>
    internal void Add(float position, Tween tween, TweenCallback callback)
    {
        if (tween != null)
        {
            tween.sequenced = true;
            TweenDriver.Remove(tween);
        }
        int i = items.Count;
        while (i > 0 && items[i - 1].position > position) i--;
        items.Insert(i, new Item { position = position, tween = tween, callback = callback });
        duration = Math.Max(duration, position + (tween != null ? tween.duration : 0f));
    }

    internal override void GoTo(float t)
    {
        if (killed || completed) return;
        elapsed = t = Math.Min(t, duration);
        float time = t >= duration ? duration : EaseCurve.Evaluate(ease, t / duration) * duration;
        for (int i = 0; i < items.Count; i++)
        {
            Item item = items[i];
            if (time < item.position) continue;
            if (item.tween != null)
            {
                item.tween.GoTo(time - item.position);
            }
            else if (!item.fired)
            {
                item.fired = true;
                items[i] = item;
                item.callback?.Invoke();
            }
            if (killed) return;
        }
        AfterGoTo(t);
    }
}

/// <summary>Keeps the running top-level tweens and advances them each engine frame.</summary>
internal static class TweenDriver
{
    internal static readonly List<Tween> active = new List<Tween>();

    static TweenDriver()
    {
        EngineLoop.TweenUpdate += Update;
        EngineLoop.Resetting += KillAll;
    }

    internal static void Add(Tween t) => active.Add(t);

    internal static void Remove(Tween t) => active.Remove(t);

    /// <summary>Kills a tween and its nested tweens: no more updates or callbacks.</summary>
    internal static void Kill(Tween t)
    {
        t.KillWithNested();
        active.Remove(t);
    }

    static void KillAll()
    {
        foreach (Tween t in active) t.KillWithNested();
        active.Clear();
    }

    /// <summary>Advances every playing tween by the scaled delta; with timeScale 0 nothing moves.
    /// Tweens made during this update get their first update at the next one.</summary>
    static void Update(float deltaTime)
    {
        if (deltaTime <= 0f) return;
        foreach (Tween t in active.ToArray())
        {
            if (!t.killed && !t.paused) t.GoTo(t.elapsed + deltaTime);
        }
    }
}
