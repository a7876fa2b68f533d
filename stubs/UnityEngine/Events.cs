// Stand-in for Unity's UnityEvent and UnityAction (runtime listeners only).
using System;
using System.Collections.Generic;

namespace UnityEngine.Events;

public delegate void UnityAction();
public delegate void UnityAction<T0>(T0 arg0);

public abstract class UnityEventBase
{
    protected readonly List<Delegate> listeners = new();
    public void RemoveAllListeners() => listeners.Clear();
}

public class UnityEvent : UnityEventBase
{
    public void AddListener(UnityAction call) => listeners.Add(call);
    // Listeners are called in order; one added or removed during Invoke takes effect next time.
    public void Invoke() { foreach (Delegate d in listeners.ToArray()) ((UnityAction)d)(); }
}

public class UnityEvent<T0> : UnityEventBase
{
    public void AddListener(UnityAction<T0> call) => listeners.Add(call);
    public void Invoke(T0 arg0) { foreach (Delegate d in listeners.ToArray()) ((UnityAction<T0>)d)(arg0); }
}
