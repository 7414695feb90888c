// Stand-in for the Unity player's frame loop (driven by the host), with Time and Input (keys pressed by the
// host for the next frame).
using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine.SceneManagement;

namespace UnityEngine;

public static class EngineLoop
{
    internal static readonly List<GameObject> objects = new List<GameObject>();
    internal static readonly List<MonoBehaviour> behaviours = new List<MonoBehaviour>();
    internal static readonly List<MonoBehaviour> starts = new List<MonoBehaviour>();
    internal static readonly List<Coroutine> routines = new List<Coroutine>();
    private static readonly List<Timer> timers = new List<Timer>();

    /// <summary>Raised at the end of each frame's work with the scaled delta time.</summary>
    public static event Action<float> TweenUpdate;

    /// <summary>Raised by Reset once everything is dropped.</summary>
    public static event Action Resetting;

    /// <summary>One frame: pending scene load, time, Starts, Updates, coroutines, Invoke timers, tweens.</summary>
    public static void Step(float deltaTime)
    {
        SceneManager.LoadPending();
        Time.Advance(deltaTime);
        while (starts.Count > 0)
        {
            MonoBehaviour[] batch = starts.ToArray();
            starts.Clear();
            foreach (MonoBehaviour behaviour in batch)
            {
                behaviour.RunStart();
            }
        }
        foreach (MonoBehaviour behaviour in behaviours.ToArray())
        {
            if (behaviour.isLive && behaviour.started)
            {
                behaviour.Call("Update", out _);
            }
        }
        foreach (Coroutine routine in routines.OrderBy(r => r.waitOrder).ToArray())
        {
            routine.Advance();
        }
        routines.RemoveAll(r => r.done);
        foreach (Timer timer in timers.ToArray())
        {
            if (Time.frameCount >= timer.frame && Time.now + 1e-6 >= timer.due && timers.Remove(timer))
            {
                timer.action();
            }
        }
        TweenUpdate?.Invoke(Time.deltaTime);
        Input.Clear();
    }

    /// <summary>OnApplicationPause(pause) on every active, enabled script.</summary>
    public static void ApplicationPause(bool pause)
    {
        foreach (MonoBehaviour behaviour in behaviours.ToArray())
        {
            if (behaviour.isLive)
            {
                behaviour.CallPause(pause);
            }
        }
    }

    /// <summary>Drops every object, coroutine, timer, key, registered prefab and scene and the PlayerPrefs in memory, and sets Time back to 0.</summary>
    public static void Reset()
    {
        foreach (GameObject go in objects)
        {
            go.destroyed = true;
        }
        foreach (MonoBehaviour behaviour in behaviours)
        {
            behaviour.isLive = false;
            behaviour.routines.Clear();
        }
        foreach (Coroutine routine in routines)
        {
            routine.done = true;
        }
        objects.Clear();
        behaviours.Clear();
        starts.Clear();
        routines.Clear();
        timers.Clear();
        Input.Clear();
        Resources.Clear();
        PlayerPrefs.Forget();
        SceneManager.Clear();
        Time.Clear();
        Resetting?.Invoke();
    }

    /// <summary>Runs the action once delay scaled seconds have passed, no sooner than the next frame.</summary>
    internal static void Later(MonoBehaviour owner, float delay, Action action)
    {
        timers.Add(new Timer(owner, Time.now + delay, Time.frameCount + 1, action));
    }

    internal static void Cancel(MonoBehaviour owner)
    {
        timers.RemoveAll(t => t.owner == owner);
    }

    private sealed record Timer(MonoBehaviour owner, double due, int frame, Action action);
}

public static class Time
{
    internal static double now;

    public static float time => (float)now;

    public static float timeScale { get; set; } = 1f;

    public static float deltaTime { get; private set; }

    public static int frameCount { get; private set; }

    internal static void Advance(float delta)
    {
        deltaTime = delta * timeScale;
        now += deltaTime;
        frameCount++;
    }

    internal static void Clear()
    {
        now = 0;
        deltaTime = 0f;
        timeScale = 1f;
        frameCount = 0;
    }
}

public static class Input
{
    private static readonly HashSet<KeyCode> pressed = new HashSet<KeyCode>();

    public static bool GetKeyDown(KeyCode key)
    {
        return pressed.Contains(key);
    }

    /// <summary>Makes GetKeyDown(key) true during the next frame.</summary>
    public static void PressKey(KeyCode key)
    {
        pressed.Add(key);
    }

    internal static void Clear()
    {
        pressed.Clear();
    }
}

public enum KeyCode
{
    Space = 32,
    X = 120,
    Z = 122,
}
