// Stand-in for Unity's coroutines: they wait a frame on `yield null`, a download on `yield` a WWW, and run nested enumerators.
using System;
using System.Collections;
using System.Collections.Generic;

namespace UnityEngine;

public sealed class Coroutine
{
    internal readonly MonoBehaviour owner;
    internal bool done;
    readonly Stack<IEnumerator> stack = new();
    object wait;
    int waitFrame;

    internal Coroutine(MonoBehaviour owner, IEnumerator routine) { this.owner = owner; stack.Push(routine); }

    internal bool Ready => wait is WWW w ? w.isDone : Time.frameCount > waitFrame;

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
