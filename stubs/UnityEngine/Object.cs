// Stand-in for Unity's UnityEngine.Object: names, destroyed-object checks, Instantiate, Destroy, Find.
using System.Collections.Generic;
using System.Linq;

namespace UnityEngine;

public class Object
{
    internal bool destroyed;
    public virtual string name { get; set; } = "";

    // A destroyed object compares equal to null and is false, like Unity's.
    public static implicit operator bool(Object o) => !(o is null) && !o.destroyed;
    public static bool operator ==(Object a, Object b) => !a || !b ? !a && !b : ReferenceEquals(a, b);
    public static bool operator !=(Object a, Object b) => !(a == b);
    public override bool Equals(object o) => o is Object u ? this == u : o == null && !this;
    public override int GetHashCode() => System.Runtime.CompilerServices.RuntimeHelpers.GetHashCode(this);

    internal Object ShallowCopy() { var c = (Object)MemberwiseClone(); c.destroyed = false; return c; }

    public static T Instantiate<T>(T original) where T : Object => (T)Cloner.Clone(original, null, true);
    public static T Instantiate<T>(T original, Transform parent) where T : Object => (T)Cloner.Clone(original, parent, false);
    public static T Instantiate<T>(T original, Transform parent, bool worldPositionStays) where T : Object => (T)Cloner.Clone(original, parent, worldPositionStays);

    // Destruction happens at the end of the current frame.
    public static void Destroy(Object obj) { if (obj) Engine.QueueDestroy(obj); }
    public static void DestroyImmediate(Object obj) { if (obj) Engine.DestroyNow(obj); }
    // Every object stays across scene loads here (see SceneManager).
    public static void DontDestroyOnLoad(Object target) { }

    public static T FindObjectOfType<T>() where T : Object => FindObjectsOfType<T>().FirstOrDefault();
    public static T[] FindObjectsOfType<T>() where T : Object
    {
        var list = new List<T>();
        foreach (GameObject g in Engine.SceneObjects(true))
            if (g is T o) list.Add(o);
            else list.AddRange(g.components.OfType<T>());
        return list.ToArray();
    }
}
