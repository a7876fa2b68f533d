// Stand-in for Unity's MonoBehaviour: lifecycle state and coroutines.
using System.Collections;

namespace UnityEngine;

public class MonoBehaviour : Behaviour
{
    internal bool awoken, onEnabled, started;

    // Runs the routine up to its first yield now, the rest on later frames.
    public Coroutine StartCoroutine(IEnumerator routine)
    {
        if (!go.activeInHierarchy)
        {
            Debug.LogError("Coroutine couldn't be started because the the game object '" + name + "' is inactive!");
            return null;
        }
        var c = new Coroutine(this, routine);
        Engine.coroutines.Add(c);
        c.Step();
        return c;
    }
    public void StopCoroutine(Coroutine routine) { if (routine != null) routine.done = true; }
    public void StopAllCoroutines() { foreach (Coroutine c in Engine.coroutines) if (c.owner == this) c.done = true; }
}
