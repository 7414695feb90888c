// Stand-in for UnityEngine.MonoBehaviour: a game script whose messages (Awake, OnEnable, Start, Update,
// OnDisable, OnDestroy, OnApplicationPause) are found and called by reflection, as Unity does, and which
// starts coroutines and Invoke timers.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Reflection;
using System.Runtime.ExceptionServices;
using UnityEngine.SceneManagement;

namespace UnityEngine;

public class MonoBehaviour : Behaviour
{
    private static readonly Dictionary<(Type, string, bool), MethodInfo> methods = new Dictionary<(Type, string, bool), MethodInfo>();

    internal bool awoken;
    internal bool started;
    internal bool startQueued;
    /// <summary>OnEnable has been called and OnDisable not since.</summary>
    internal bool isLive;
    internal readonly List<Coroutine> routines = new List<Coroutine>();

    /// <summary>Runs the routine at once up to its first yield; it then advances after Update each frame.</summary>
    public Coroutine StartCoroutine(IEnumerator routine)
    {
        if (routine == null)
        {
            throw new ArgumentNullException(nameof(routine));
        }
        if (!gameObject.activeInHierarchy || !gameObject.InWorld)
        {
            Debug.Log("Coroutine couldn't be started because the game object '" + name + "' is inactive!");
            return null;
        }
        var coroutine = new Coroutine(this, routine);
        routines.Add(coroutine);
        EngineLoop.routines.Add(coroutine);
        coroutine.Run();
        return coroutine;
    }

    public void StopCoroutine(Coroutine routine)
    {
        if (routine != null && routine.owner == this)
        {
            routine.Stop();
        }
    }

    public void StopAllCoroutines()
    {
        foreach (Coroutine routine in routines.ToArray())
        {
            routine.Stop();
        }
    }

    /// <summary>Calls the named method once time (scaled seconds) has passed.</summary>
    public void Invoke(string methodName, float time)
    {
        MethodInfo method = Find(GetType(), methodName, false)
            ?? throw new MissingMethodException(GetType().Name, methodName);
        EngineLoop.Later(this, time, () => Run(method, this, null));
    }

    /// <summary>Brings Awake / OnEnable / OnDisable up to date with the object's state (deferred while a scene is built).</summary>
    internal void Refresh()
    {
        if (SceneManager.building || gameObject == null)
        {
            return;
        }
        bool active = gameObject.activeInHierarchy && gameObject.InWorld;
        if (active && !awoken)
        {
            awoken = true;
            Call("Awake", out _);
            active = gameObject.activeInHierarchy && gameObject.InWorld;
        }
        bool live = active && isEnabled;
        if (live && !isLive)
        {
            isLive = true;
            if (!started && !startQueued)
            {
                startQueued = true;
                EngineLoop.starts.Add(this);
            }
            Call("OnEnable", out _);
        }
        else if (!live && isLive)
        {
            isLive = false;
            Call("OnDisable", out _);
        }
        if (!active)
        {
            StopAllCoroutines();
        }
    }

    /// <summary>Start (as a coroutine when it returns IEnumerator), once, if still enabled and active.</summary>
    internal void RunStart()
    {
        startQueued = false;
        if (!isLive || started)
        {
            return;
        }
        started = true;
        if (Call("Start", out object result) && result is IEnumerator routine)
        {
            StartCoroutine(routine);
        }
    }

    internal void Unload()
    {
        if (isLive)
        {
            isLive = false;
            Call("OnDisable", out _);
        }
        StopAllCoroutines();
        EngineLoop.Cancel(this);
        EngineLoop.behaviours.Remove(this);
        if (awoken)
        {
            Call("OnDestroy", out _);
        }
    }

    /// <summary>Calls a parameterless method of this script by name, if it has one.</summary>
    internal bool Call(string methodName, out object result)
    {
        MethodInfo method = Find(GetType(), methodName, false);
        result = method == null ? null : Run(method, this, null);
        return method != null;
    }

    internal void CallPause(bool pause)
    {
        MethodInfo method = Find(GetType(), "OnApplicationPause", true);
        if (method != null)
        {
            Run(method, this, new object[] { pause });
        }
    }

    /// <summary>A method of the script (public or private, declared in it or a base), with no parameters or one bool.</summary>
    private static MethodInfo Find(Type type, string methodName, bool boolParameter)
    {
        var key = (type, methodName, boolParameter);
        if (methods.TryGetValue(key, out MethodInfo found))
        {
            return found;
        }
        const BindingFlags flags = BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly;
        Type[] parameters = boolParameter ? new[] { typeof(bool) } : Type.EmptyTypes;
        for (Type t = type; found == null && t != null && t != typeof(MonoBehaviour); t = t.BaseType)
        {
            found = t.GetMethod(methodName, flags, null, parameters, null);
        }
        methods[key] = found;
        return found;
    }

    private static object Run(MethodInfo method, object target, object[] args)
    {
        try
        {
            return method.Invoke(target, args);
        }
        catch (TargetInvocationException e) when (e.InnerException != null)
        {
            ExceptionDispatchInfo.Capture(e.InnerException).Throw();
            throw;
        }
    }
}
