// Stand-in for Unity's Component and Behaviour: the parts attached to a GameObject.
namespace UnityEngine;

public class Component : Object
{
    internal GameObject go;
    /// <summary>
    /// Still returns the object once the component is destroyed, where Unity throws a
    /// MissingReferenceException.
    /// </summary>
    public GameObject gameObject => go;
    public Transform transform => go.transform;
    public override string name { get => go.name; set => go.name = value; }

    public T GetComponent<T>() => go.GetComponent<T>();
    public T[] GetComponents<T>() => go.GetComponents<T>();
    public T GetComponentInChildren<T>(bool includeInactive = false) => go.GetComponentInChildren<T>(includeInactive);
    public T[] GetComponentsInChildren<T>(bool includeInactive = false) => go.GetComponentsInChildren<T>(includeInactive);
}

public class Behaviour : Component
{
    internal bool _enabled = true;
    public bool enabled
    {
        get => _enabled;
        set { if (_enabled == value) return; _enabled = value; Engine.Refresh(go); }
    }
    public bool isActiveAndEnabled => _enabled && go.activeInHierarchy;
}
