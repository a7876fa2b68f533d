// Stand-in for Unity's player loop: scene roots, lifecycle calls, frames, coroutines and end-of-frame destroys.
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Reflection;

namespace UnityEngine;

internal static class Engine
{
    internal static readonly List<GameObject> roots = new();
    internal static readonly List<Coroutine> coroutines = new();
    internal static readonly List<Object> toDestroy = new();
    internal static readonly List<WWW> downloads = new();
    internal static TextWriter Out = Console.Out;
    static readonly Dictionary<(Type, string, bool), MethodInfo> methods = new();

    internal static void AddRoot(GameObject g) { g.inScene = true; if (!roots.Contains(g)) roots.Add(g); }
    internal static IEnumerable<GameObject> SceneObjects(bool activeOnly) => roots.ToArray().SelectMany(r => Walk(r, activeOnly));
    internal static IEnumerable<GameObject> Walk(GameObject g, bool activeOnly) => g.destroyed || (activeOnly && !g.activeInHierarchy)
        ? new GameObject[0] : g.transform.children.ToArray().SelectMany(c => Walk(c.go, activeOnly)).Prepend(g);

    internal static Component NewComponent(Type type, GameObject g)
    {
        var c = (Component)Activator.CreateInstance(type, true);
        c.go = g;
        g.components.Add(c);
        return c;
    }

    // Brings every script below g in line with its active/enabled state: Awake, OnEnable, OnDisable.
    internal static void Refresh(GameObject g)
    {
        if (g.destroyed) return;
        foreach (MonoBehaviour mb in g.components.OfType<MonoBehaviour>().ToArray())
        {
            if (g.activeInHierarchy && !mb.awoken) { mb.awoken = true; Call(mb, "Awake"); }
            bool on = g.activeInHierarchy && mb._enabled && !mb.destroyed;
            if (on != mb.onEnabled) { mb.onEnabled = on; Call(mb, on ? "OnEnable" : "OnDisable"); }
        }
        foreach (Transform c in g.transform.children.ToArray()) Refresh(c.go);
    }

    // A method declared on the type or a base type, public or not, with one parameter (withArg) or none.
    internal static MethodInfo FindMethod(Type t, string name, bool withArg)
    {
        if (methods.TryGetValue((t, name, withArg), out MethodInfo m)) return m;
        const BindingFlags all = BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly;
        for (Type b = t; b != null && m == null; b = b.BaseType)
            foreach (int n in withArg ? new[] { 1, 0 } : new[] { 0 })
                m ??= b.GetMethods(all).FirstOrDefault(x => x.Name == name && x.GetParameters().Length == n);
        return methods[(t, name, withArg)] = m;
    }

    internal static void Call(MonoBehaviour c, string name) { MethodInfo m = FindMethod(c.GetType(), name, false); if (m != null) Call(c, m, null); }
    internal static void Call(Component c, MethodInfo m, object[] args)
    {
        try { m.Invoke(c, BindingFlags.DoNotWrapExceptions, null, args, null); }
        catch (Exception e) { Report(e); }
    }

    // An exception in a script is printed with its first stack line, and the player goes on.
    internal static void Report(Exception e) => Out.WriteLine("exception: " + e.GetType().Name + ": " + e.Message + " " + e.StackTrace?.Split('\n')[0].Trim());

    internal static void QueueDestroy(Object o) { if (!toDestroy.Contains(o)) toDestroy.Add(o); }
    internal static void DestroyNow(Object o)
    {
        if (o.destroyed) return;
        if (o is GameObject g)
        {
            foreach (Transform c in g.transform.children.ToArray()) DestroyNow(c.go);
            foreach (Component c in g.components.ToArray()) Dispose(c);
            g.transform._parent?.children.Remove(g.transform);
            roots.Remove(g);
        }
        else if (o is Component c && !(c is Transform)) { Dispose(c); c.go.components.Remove(c); }
        o.destroyed = true;
    }
    static void Dispose(Component c)
    {
        if (c is MonoBehaviour mb)
        {
            if (mb.onEnabled) { mb.onEnabled = false; Call(mb, "OnDisable"); }
            if (mb.awoken) Call(mb, "OnDestroy");
            coroutines.RemoveAll(r => r.owner == mb);
        }
        c.destroyed = true;
    }

    internal static bool Busy => coroutines.Count + toDestroy.Count + downloads.Count > 0;

    // One frame: finished downloads, Start, Update, coroutines, then destroys.
    internal static void Frame()
    {
        WWW.FinishAll();
        Time.frameCount++;
        var live = SceneObjects(true).SelectMany(g => g.components.OfType<MonoBehaviour>()).ToArray();
        foreach (MonoBehaviour mb in live)
            if (mb.onEnabled && !mb.started) { mb.started = true; Call(mb, "Start"); }
        foreach (MonoBehaviour mb in live)
            if (mb.onEnabled && mb.started) Call(mb, "Update");
        // The press is cleared before coroutines resume, so they never see GetMouseButtonDown
        // true. In Unity, coroutines resumed after Update in that same frame still see it.
        Input.pressed = false;
        foreach (Coroutine c in coroutines.ToArray())
            if (!c.done && !c.owner.gameObject.activeInHierarchy) c.done = true;
            else if (!c.done && c.Ready) c.Step();
        coroutines.RemoveAll(c => c.done);
        foreach (Object o in toDestroy.ToArray()) DestroyNow(o);
        toDestroy.Clear();
    }

    internal static void Reset()
    {
        foreach (GameObject g in roots.ToArray()) DestroyNow(g);
        coroutines.Clear(); toDestroy.Clear();
        WWW.FinishAll();
        Time.frameCount = 0; Input.pressed = false; PlayerPrefs.Reload(); Resources.cache.Clear();
    }
}
