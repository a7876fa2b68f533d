// Stand-in for Unity's prefab assets: builds a template GameObject tree from the stand-in's JSON prefab format.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using System.Reflection;
using System.Text.Json;

namespace UnityEngine;

internal static class Prefab
{
    const BindingFlags All = BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly;

    // The template is not in the scene: it stays inactive until Instantiate clones it.
    internal static GameObject Load(string json)
    {
        using JsonDocument doc = JsonDocument.Parse(json);
        var pending = new List<(object, JsonElement)>();
        GameObject root = Build(doc.RootElement, null, pending);
        foreach (var (target, node) in pending)
            foreach (JsonProperty p in node.EnumerateObject())
                if (p.Name != "$type") Set(target, p.Name, p.Value, root);
        return root;
    }

    static GameObject Build(JsonElement n, Transform parent, List<(object, JsonElement)> pending)
    {
        var g = new GameObject(n.GetProperty("name").GetString(), false);
        if (parent != null) { g.transform._parent = parent; parent.children.Add(g.transform); }
        if (n.TryGetProperty("active", out JsonElement a)) g.SetActive(a.GetBoolean());
        if (n.TryGetProperty("components", out JsonElement cs))
            foreach (JsonElement c in cs.EnumerateArray())
            {
                Type t = FindType(c.GetProperty("$type").GetString());
                pending.Add((typeof(Transform).IsAssignableFrom(t) ? g.transform : Engine.NewComponent(t, g), c));
            }
        if (n.TryGetProperty("children", out JsonElement ch))
            foreach (JsonElement c in ch.EnumerateArray()) Build(c, g.transform, pending);
        return g;
    }

    // A component type by simple name, from the engine, the plugins or the program.
    static Type FindType(string name) => typeof(Object).Assembly.GetTypes().FirstOrDefault(x => x.Name == name && typeof(Component).IsAssignableFrom(x))
        ?? Type.GetType(name + ", Plugins") ?? Type.GetType(name + ", Assembly-CSharp") ?? throw new ArgumentException("prefab: unknown type " + name);

    // Sets a field or property (public or not) by name.
    static void Set(object target, string name, JsonElement v, GameObject root)
    {
        for (Type t = target.GetType(); t != null; t = t.BaseType)
        {
            // Any field, public or private, and any writable property is set by name. Unity's
            // deserialization fills only serialized fields and never calls property setters.
            if (t.GetField(name, All) is FieldInfo f) { f.SetValue(target, Convert(v, f.FieldType, root)); return; }
            if (t.GetProperty(name, All) is PropertyInfo p && p.CanWrite) { p.SetValue(target, Convert(v, p.PropertyType, root)); return; }
        }
        throw new ArgumentException("prefab: " + target.GetType().Name + " has no member " + name);
    }

    static object Convert(JsonElement v, Type t, GameObject root)
    {
        string s = v.ValueKind == JsonValueKind.String ? v.GetString() : null;
        if (s != null && s.StartsWith("#") && typeof(Object).IsAssignableFrom(t))
        {
            Transform at = s == "#" ? root.transform : root.transform.Find(s.Substring(1).TrimStart('/'));
            if (at == null) throw new ArgumentException("prefab: no object at " + s);
            return t == typeof(GameObject) ? at.go : at.go.GetComponent(t) ?? throw new ArgumentException("prefab: no " + t.Name + " at " + s);
        }
        if (s != null && s.StartsWith("@") && typeof(Object).IsAssignableFrom(t))
            return typeof(Resources).GetMethod("Load").MakeGenericMethod(t).Invoke(null, new object[] { s.Substring(1) });
        if (t == typeof(Vector2)) return new Vector2(v[0].GetSingle(), v[1].GetSingle());
        if (t.IsPrimitive) return System.Convert.ChangeType(v.GetRawText(), t, CultureInfo.InvariantCulture);
        if (t.IsArray || (t.IsGenericType && t.GetGenericTypeDefinition() == typeof(List<>)))
        {
            Type et = t.IsArray ? t.GetElementType() : t.GetGenericArguments()[0];
            var list = (IList)Activator.CreateInstance(typeof(List<>).MakeGenericType(et));
            foreach (JsonElement e in v.EnumerateArray()) list.Add(Convert(e, et, root));
            if (!t.IsArray) return list;
            Array arr = Array.CreateInstance(et, list.Count);
            list.CopyTo(arr, 0);
            return arr;
        }
        if (v.ValueKind == JsonValueKind.Object)
        {
            object o = Activator.CreateInstance(t, true);
            foreach (JsonProperty p in v.EnumerateObject()) Set(o, p.Name, p.Value, root);
            return o;
        }
        return s;
    }
}
