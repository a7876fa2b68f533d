// Stand-in for Unity's Instantiate: clones a GameObject tree with its components and re-points inner references.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using UnityEngine.Events;

namespace UnityEngine;

internal static class Cloner
{
    const BindingFlags All = BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly;

    internal static GameObject Clone(GameObject src, Transform parent)
    {
        if (!src) throw new ArgumentException("The Object you want to instantiate is null.");
        var map = new Dictionary<Object, Object>();
        GameObject root = CopyTree(src, map);
        root.name = src.name + "(Clone)";
        foreach (var (from, to) in map.Select(p => (p.Key as Component, p.Value as Component)).Where(p => p.Item1 != null && !(p.Item1 is Transform)).ToArray())
        {
            if (from is Behaviour b) ((Behaviour)to)._enabled = b._enabled;
            bool engine = from.GetType().Assembly == typeof(Object).Assembly;
            // For script components, and for [Serializable] classes inside them, only public
            // fields are copied here; Unity's Instantiate also copies private fields marked
            // [SerializeField].
            for (Type t = from.GetType(); t != typeof(MonoBehaviour) && t != typeof(Behaviour) && t != typeof(Component); t = t.BaseType)
                foreach (FieldInfo f in t.GetFields(All))
                    if ((engine || f.IsPublic) && Copy(f.GetValue(from), map, out object v)) f.SetValue(to, v);
        }
        if (parent != null) root.transform.SetParent(parent, false);
        else { Engine.AddRoot(root); Engine.Refresh(root); }
        return root;
    }

    static GameObject CopyTree(GameObject src, Dictionary<Object, Object> map)
    {
        var g = new GameObject(src.name, false);
        if (!src.activeSelf) g.SetActive(false);
        var st = (RectTransform)src.transform; var gt = (RectTransform)g.transform;
        gt.localPosition = st.localPosition; gt.localRotation = st.localRotation; gt.localScale = st.localScale; gt.sizeDelta = st.sizeDelta;
        map[src] = g; map[st] = gt;
        foreach (Component c in src.components.Where(c => !(c is Transform) && !c.destroyed)) map[c] = Engine.NewComponent(c.GetType(), g);
        foreach (Transform child in src.transform.children.Where(c => !c.destroyed))
        {
            Transform ct = CopyTree(child.go, map).transform;
            ct._parent = gt; gt.children.Add(ct);
        }
        return g;
    }

    // Objects inside the tree become their clones; arrays, lists and [Serializable] classes are copied; events start empty.
    static bool Copy(object v, Dictionary<Object, Object> map, out object result)
    {
        result = v;
        Type vt = v?.GetType();
        if (v == null || v is string || vt.IsValueType) return true;
        if (v is Object o) { if (map.TryGetValue(o, out Object c)) result = c; return true; }
        // Every UnityEvent field starts with no listeners here, whereas Unity's Instantiate keeps
        // the persistent listeners set in the Inspector.
        if (v is UnityEventBase) { result = Activator.CreateInstance(vt); return true; }
        if (v is Array a)
        {
            Array arr = Array.CreateInstance(vt.GetElementType(), a.Length);
            for (int i = 0; i < a.Length; i++) if (Copy(a.GetValue(i), map, out object e)) arr.SetValue(e, i);
            result = arr;
            return true;
        }
        if (vt.IsGenericType && vt.GetGenericTypeDefinition() == typeof(List<>))
        {
            var list = (IList)Activator.CreateInstance(vt);
            foreach (object item in (IList)v) if (Copy(item, map, out object e)) list.Add(e);
            result = list;
            return true;
        }
        if (!vt.IsDefined(typeof(SerializableAttribute), false) || v is Delegate || v is IEnumerable) return false;
        result = Activator.CreateInstance(vt, true);
        for (Type t = vt; t != typeof(object); t = t.BaseType)
            foreach (FieldInfo f in t.GetFields(All))
                if (f.IsPublic && Copy(f.GetValue(v), map, out object e)) f.SetValue(result, e);
        return true;
    }
}
