// Stand-in for Unity's Transform and RectTransform: the hierarchy and local/world placement.
using System.Collections;
using System.Collections.Generic;

namespace UnityEngine;

public class Transform : Component, IEnumerable
{
    internal Transform _parent;
    internal readonly List<Transform> children = new();
    public Vector3 localPosition;
    internal Quaternion localRotation = Quaternion.identity;
    public Vector3 localScale = Vector3.one;

    public Transform parent { get => _parent; set => SetParent(value, true); }
    public int childCount => children.Count;
    public Transform GetChild(int index) => children[index];
    public IEnumerator GetEnumerator() => children.ToArray().GetEnumerator();

    public void SetParent(Transform p) => SetParent(p, true);
    public void SetParent(Transform p, bool worldPositionStays)
    {
        Vector3 pos = position, scale = lossyScale;
        Quaternion rot = rotation;
        if (_parent != null) _parent.children.Remove(this); else Engine.roots.Remove(go);
        _parent = p;
        if (p != null) p.children.Add(this); else Engine.AddRoot(go);
        if (worldPositionStays)
        {
            position = pos; rotation = rot;
            Vector3 ps = p != null ? p.lossyScale : Vector3.one;
            localScale = new Vector3(Div(scale.x, ps.x), Div(scale.y, ps.y), Div(scale.z, ps.z));
        }
        Engine.Refresh(go);
    }
    static float Div(float a, float b) => b == 0 ? a : a / b;

    // Find by "a/b/c" path below this transform, inactive children included.
    public Transform Find(string path)
    {
        Transform t = this;
        foreach (string part in path.Split('/'))
            if ((t = t.children.Find(c => c.name == part && !c.destroyed)) == null) return null;
        return t;
    }

    /// <summary>
    /// A root transform keeps its place here, while Unity moves it to the end of the scene's root
    /// order.
    /// </summary>
    public void SetAsLastSibling() { if (_parent != null && _parent.children.Remove(this)) _parent.children.Add(this); }

    public Vector3 TransformPoint(Vector3 p)
    {
        Vector3 local = localPosition + localRotation * Vector3.Scale(localScale, p);
        return _parent != null ? _parent.TransformPoint(local) : local;
    }
    Vector3 InverseTransformPoint(Vector3 p)
    {
        if (_parent != null) p = _parent.InverseTransformPoint(p);
        Vector3 v = Quaternion.Inverse(localRotation) * (p - localPosition);
        return new Vector3(Div(v.x, localScale.x), Div(v.y, localScale.y), Div(v.z, localScale.z));
    }
    public Vector3 position
    {
        get => _parent != null ? _parent.TransformPoint(localPosition) : localPosition;
        set => localPosition = _parent != null ? _parent.InverseTransformPoint(value) : value;
    }
    Quaternion rotation
    {
        get => _parent != null ? _parent.rotation * localRotation : localRotation;
        set => localRotation = _parent != null ? Quaternion.Inverse(_parent.rotation) * value : value;
    }
    Vector3 lossyScale => _parent != null ? Vector3.Scale(_parent.lossyScale, localScale) : localScale;
    public Vector3 localEulerAngles { set => localRotation = Quaternion.Euler(value); }
    public Vector3 eulerAngles { set => rotation = Quaternion.Euler(value); }
}

// Every GameObject's transform is a RectTransform here, so UI code finds one on any object.
public class RectTransform : Transform
{
    public Vector2 sizeDelta = new Vector2(100, 100);
    /// <summary>
    /// This sets localPosition directly and ignores the anchors that Unity measures
    /// anchoredPosition from.
    /// </summary>
    public Vector2 anchoredPosition { set => localPosition = new Vector3(value.x, value.y, localPosition.z); }
    /// <summary>
    /// The pivot is fixed at the centre, while Unity places the rect by the RectTransform's pivot.
    /// </summary>
    public Rect rect => new Rect(-sizeDelta.x / 2, -sizeDelta.y / 2, sizeDelta.x, sizeDelta.y);
}
