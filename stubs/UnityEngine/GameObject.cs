// Stand-in for Unity's GameObject: components, activation, Find by path, SendMessage.
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;

namespace UnityEngine;

public sealed class GameObject : Object
{
    internal readonly List<Component> components = new();
    internal bool inScene;   // set on scene roots; prefab templates are not in the scene
    bool _activeSelf = true;
    public readonly Transform transform = new RectTransform();

    public GameObject(string name) : this(name, true) { }
    internal GameObject(string name, bool scene)
    {
        this.name = name;
        transform.go = this;
        components.Add(transform);
        if (scene) Engine.AddRoot(this);
    }

    public bool activeSelf => _activeSelf;
    public bool activeInHierarchy => _activeSelf && (transform._parent != null ? transform._parent.go.activeInHierarchy : inScene);
    public void SetActive(bool value)
    {
        if (_activeSelf == value) return;
        _activeSelf = value;
        Engine.Refresh(this);
    }

    // An active object whose name, or whose trailing "a/b" path, matches.
    public static GameObject Find(string name)
    {
        // The leading slash is dropped, so "/a" matches any active object named a, while in Unity
        // it must be a root object.
        string[] parts = name.TrimStart('/').Split('/');
        return Engine.SceneObjects(true).FirstOrDefault(g =>
        {
            Transform t = g.transform;
            int i = parts.Length - 1;
            while (i >= 0 && t != null && t.name == parts[i]) { t = t._parent; i--; }
            return i < 0;
        });
    }

    public T GetComponent<T>() => GetComponents<T>().FirstOrDefault();
    public Component GetComponent(Type type) => components.FirstOrDefault(c => type.IsInstanceOfType(c) && !c.destroyed);
    public T[] GetComponents<T>() => components.Where(c => !c.destroyed).OfType<T>().ToArray();
    public T GetComponentInChildren<T>(bool includeInactive = false) => GetComponentsInChildren<T>(includeInactive).FirstOrDefault();
    public T[] GetComponentsInChildren<T>(bool includeInactive = false) => Engine.Walk(this, !includeInactive).SelectMany(g => g.GetComponents<T>()).ToArray();

    public T AddComponent<T>() where T : Component
    {
        if (typeof(Transform).IsAssignableFrom(typeof(T))) return transform as T;
        T c = (T)Engine.NewComponent(typeof(T), this);
        Engine.Refresh(this);
        return c;
    }

    // Calls the method on every script of the object; a string value is converted to a number parameter.
    public void SendMessage(string methodName, object value = null)
    {
        bool found = false;
        foreach (MonoBehaviour c in components.OfType<MonoBehaviour>().ToArray())
        {
            var m = Engine.FindMethod(c.GetType(), methodName, value != null);
            if (m == null) continue;
            found = true;
            Type p = m.GetParameters().FirstOrDefault()?.ParameterType;
            Engine.Call(c, m, p == null ? null : new[] { p.IsInstanceOfType(value) ? value : Convert.ChangeType(value, p, CultureInfo.InvariantCulture) });
        }
        if (!found) Debug.LogError("SendMessage " + methodName + " has no receiver!");
    }
}
