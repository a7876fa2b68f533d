// Stand-in for Unity's coroutines and yield instructions.
using System;
using System.Collections;
using System.Collections.Generic;

namespace UnityEngine;

public class YieldInstruction { }

// WaitForSeconds is over on the next frame: the headless player does not wait real time.
public sealed class WaitForSeconds : YieldInstruction { public WaitForSeconds(float seconds) { } }
public sealed class WaitForEndOfFrame : YieldInstruction { }
public sealed class WaitUntil : YieldInstruction { internal readonly Func<bool> predicate; public WaitUntil(Func<bool> predicate) { this.predicate = predicate; } }

public sealed class Coroutine : YieldInstruction
{
    internal readonly MonoBehaviour owner;
    internal bool done;
    readonly Stack<IEnumerator> stack = new();
    object wait;
    int waitFrame;

    internal Coroutine(MonoBehaviour owner, IEnumerator routine) { this.owner = owner; stack.Push(routine); }

    internal bool Ready => wait switch
    {
        WWW w => w.isDone,
        Coroutine c => c.done,
        WaitUntil u => u.predicate(),
        _ => Time.frameCount > waitFrame,
    };

    // Runs the routine (and the enumerators it yields) up to its next wait.
    internal void Step()
    {
        while (!done)
        {
            IEnumerator top = stack.Peek();
            bool moved;
            try { moved = top.MoveNext(); }
            catch (Exception e) { Engine.Report(e); done = true; return; }
            if (!moved) { stack.Pop(); if (stack.Count == 0) done = true; continue; }
            if (top.Current is IEnumerator inner) { stack.Push(inner); continue; }
            wait = top.Current;
            waitFrame = Time.frameCount;
            return;
        }
    }
}
