// Stand-in for Unity's UnityEngine.Object: names, destroyed-object checks, Instantiate, Destroy, Find.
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

    public static T Instantiate<T>(T original) where T : Object => Instantiate(original, null);
    public static T Instantiate<T>(T original, Transform parent) where T : Object => (T)(Object)Cloner.Clone(original as GameObject, parent);

    // Destruction happens at the end of the current frame.
    public static void Destroy(Object obj) { if (obj) Engine.QueueDestroy(obj); }
    public static void DestroyImmediate(Object obj) { if (obj) Engine.DestroyNow(obj); }
    // Every object stays across scene loads here (see SceneManager).
    public static void DontDestroyOnLoad(Object target) { }

    public static T FindObjectOfType<T>() where T : Object => Engine.SceneObjects(true).SelectMany(g => g.components).OfType<T>().FirstOrDefault();
}
