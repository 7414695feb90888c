// Stand-in for Unity's coroutines: Coroutine, WaitForSeconds and WaitUntil. A routine is a stack of
// IEnumerators (a yielded IEnumerator runs nested in it); the frame loop advances it after Update.
using System;
using System.Collections;
using System.Collections.Generic;

namespace UnityEngine;

public sealed class Coroutine
{
    internal readonly MonoBehaviour owner;
    private readonly Stack<IEnumerator> stack = new Stack<IEnumerator>();
    private object wait;
    private double waitStart;
    private int lastFrame = -1;
    private Coroutine waiter;
    private static long yields;
    /// <summary>When the routine began its current wait: routines ready in the same frame resume in that order.</summary>
    internal long waitOrder;
    /// <summary>Ended: ran out or was stopped.</summary>
    internal bool done;

    internal Coroutine(MonoBehaviour owner, IEnumerator routine)
    {
        this.owner = owner;
        stack.Push(routine);
    }

    /// <summary>Resumes the routine when what it waits for is over (at most once a frame).</summary>
    internal void Advance()
    {
        if (done || lastFrame == Time.frameCount || !Ready())
        {
            return;
        }
        Run();
    }

    /// <summary>Runs the routine up to its next yield (nested routines run in it; a finished one resumes its caller).</summary>
    internal void Run()
    {
        lastFrame = Time.frameCount;
        wait = null;
        while (!done)
        {
            if (stack.Count == 0)
            {
                Finish();
                return;
            }
            IEnumerator top = stack.Peek();
            bool more;
            try
            {
                more = top.MoveNext();
            }
            catch
            {
                Stop();
                throw;
            }
            if (!more)
            {
                stack.Pop();
                continue;
            }
            if (done)
            {
                return;
            }
            object yielded = top.Current;
            if (yielded is IEnumerator nested)
            {
                stack.Push(nested);
                continue;
            }
            wait = yielded;
            waitStart = Time.now;
            waitOrder = ++yields;
            if (yielded is Coroutine child && !child.done)
            {
                child.waiter = this;
            }
            return;
        }
    }

    internal void Stop()
    {
        if (done)
        {
            return;
        }
        done = true;
        stack.Clear();
        owner.routines.Remove(this);
    }

    private bool Ready()
    {
        switch (wait)
        {
            case WaitForSeconds seconds:
                return Time.now - waitStart + 1e-6 >= seconds.seconds;
            case WaitUntil until:
                return until.predicate();
            case Coroutine child:
                return child.done;
            default:
                return true;
        }
    }

    private void Finish()
    {
        Stop();
        if (waiter != null && waiter.wait == this)
        {
            waiter.Advance();
        }
    }
}

public class WaitForSeconds
{
    internal readonly float seconds;

    /// <summary>Waits this many scaled seconds from each yield of it (the same instance can be yielded again).</summary>
    public WaitForSeconds(float seconds)
    {
        this.seconds = seconds;
    }
}

public class WaitUntil
{
    internal readonly Func<bool> predicate;

    /// <summary>Resumes the first frame the predicate is true.</summary>
    public WaitUntil(Func<bool> predicate)
    {
        this.predicate = predicate;
    }
}
