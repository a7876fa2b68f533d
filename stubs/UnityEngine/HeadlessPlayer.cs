// Stand-in for Unity's player window: a text console that shows the UI and clicks, types, picks, scrolls and taps.
using System;
using System.Globalization;
using System.IO;
using System.Linq;
using UnityEngine.EventSystems;
using UnityEngine.UI;

namespace UnityEngine;

public static class HeadlessPlayer
{
    // A frame loop that never settles (a script polling forever) stops after this many frames.
    const int MaxFrames = 300;

    class PlayerError : Exception { public PlayerError(string m) : base(m) { } }

    // Reads commands until "quit" or the end of input, writing what each one prints.
    public static void Run(TextReader input, TextWriter output)
    {
        string line;
        while ((line = input.ReadLine()) != null && line.Trim() != "quit")
        {
            output.Write(Execute(line));
            output.Flush();
        }
    }

    // Runs frames until idle, runs the command, runs frames until idle again; returns all that was printed.
    public static string Execute(string line)
    {
        var sw = new StringWriter();
        TextWriter prev = Engine.Out;
        Engine.Out = sw;
        try
        {
            RunUntilIdle();
            try { Command(line.Trim()); }
            catch (PlayerError e) { sw.WriteLine("error: " + e.Message); }
            catch (Exception e) { Engine.Report(e); }
            RunUntilIdle();
        }
        finally { Engine.Out = prev; }
        return sw.ToString();
    }

    // Runs at least one frame, then more while downloads, coroutines, invokes or destroys are pending.
    public static void RunUntilIdle()
    {
        int n = 0;
        do Engine.Frame(); while (Engine.Busy && ++n < MaxFrames);
    }

    // Destroys every root object and clears the engine's static state, so a test can build a new scene.
    public static void Reset() => Engine.Reset();

    static void Command(string line)
    {
        string rest = line, cmd = Next(ref rest);
        if (cmd != "" && !" show click type pick scroll tap send quit ".Contains(" " + cmd + " ")) throw new PlayerError("unknown command " + cmd);
        GameObject g = cmd == "send" || cmd == "tap" || cmd == "quit" || cmd == "" || (cmd == "show" && rest == "") ? null : Resolve(Next(ref rest));
        switch (cmd)
        {
            case "": case "quit": return;
            case "show": foreach (GameObject r in g == null ? Engine.roots.ToArray() : new[] { g }) Show(r, 0); return;
            case "click":
                EventSystem.pointerOverUI = true;
                try { Click(g, new PointerEventData()); } finally { EventSystem.pointerOverUI = false; }
                return;
            case "type":
                InputField f = Need<InputField>(g);
                f.text = rest;
                return;
            case "pick":
                Dropdown d = Need<Dropdown>(g);
                if (!int.TryParse(rest, out int n) || n < 0 || n >= d.options.Count) throw new PlayerError("no option " + rest + " of " + d.options.Count);
                d.value = n;
                return;
            case "scroll":
                ScrollRect s = g.GetComponent<ScrollRect>() ?? throw new PlayerError("no ScrollRect at " + g.name);
                if (!float.TryParse(rest, NumberStyles.Float, CultureInfo.InvariantCulture, out float y)) throw new PlayerError("not a number: " + rest);
                s.content.localPosition = new Vector3(s.content.localPosition.x, y, s.content.localPosition.z);
                return;
            case "tap":
                Input.pressed = true;
                EventSystem.pointerOverUI = false;
                Engine.Frame();
                return;
            case "send":
                string obj = Next(ref rest), method = Next(ref rest);
                g = GameObject.Find(obj) ?? throw new PlayerError("no active object " + obj);
                if (rest == "") g.SendMessage(method); else g.SendMessage(method, rest);
                return;
        }
    }

    // The next word, or a "quoted" one (for names with spaces).
    static string Next(ref string rest)
    {
        rest = rest.TrimStart();
        int end = rest.StartsWith("\"") ? rest.IndexOf('"', 1) : rest.IndexOf(' ');
        if (end < 0) end = rest.Length;
        string word = rest.Substring(0, end).Trim('"');
        rest = end < rest.Length ? rest.Substring(end + 1).TrimStart() : "";
        return word;
    }

    // A "/" path of names from a root; an active object is preferred over an inactive one of the same name.
    static GameObject Resolve(string path)
    {
        GameObject g = null;
        foreach (string part in path.Split('/'))
        {
            var named = (g == null ? Engine.roots : g.transform.children.Select(t => t.go)).Where(x => x.name == part && !x.destroyed).ToList();
            g = named.FirstOrDefault(x => x.activeInHierarchy) ?? named.FirstOrDefault() ?? throw new PlayerError("no object " + path);
        }
        return g.activeInHierarchy ? g : throw new PlayerError(path + " is not active");
    }

    static T Need<T>(GameObject g) where T : Selectable
    {
        T c = g.GetComponent<T>();
        if (c == null || !c.enabled) throw new PlayerError("no " + typeof(T).Name + " at " + g.name);
        return c.interactable ? c : throw new PlayerError(g.name + " is disabled");
    }

    // One line per active object: its name, then what a person would read on it.
    static void Show(GameObject g, int depth)
    {
        if (!g.activeInHierarchy) return;
        string line = new string(' ', depth * 2) + g.name;
        foreach (Component c in g.components.Where(c => !(c is Behaviour b) || b.enabled))
        {
            line += c switch
            {
                Text t when t.text != "" => " \"" + t.text.Replace("\n", "\\n") + "\"",
                InputField f => " [input \"" + f.text + "\"]",
                Dropdown d => " [dropdown \"" + d.captionText?.text + "\"]",
                Toggle o => o.isOn ? " [on]" : " [off]",
                Image i when i.sprite != null => " [image " + i.sprite.name + " " + (int)i.sprite.rect.width + "x" + (int)i.sprite.rect.height + "]",
                RawImage r when r.texture != null => " [texture " + r.texture.width + "x" + r.texture.height + "]",
                Renderer m when m.material.mainTexture != null => " [texture " + m.material.mainTexture.width + "x" + m.material.mainTexture.height + "]",
                _ => "",
            };
            if (c is Selectable s && !s.interactable) line += " [disabled]";
        }
        Engine.Out.WriteLine(line);
        foreach (Transform child in g.transform.children.ToArray()) Show(child.go, depth + 1);
    }

    // The click goes to the handlers of the first object, from the target upward, that has any.
    static void Click(GameObject g, PointerEventData data)
    {
        for (Transform t = g.transform; t != null; t = t._parent)
        {
            var handlers = t.go.components.Where(c => c is IPointerClickHandler && (!(c is Behaviour b) || b.isActiveAndEnabled)).ToList();
            if (handlers.Count == 0) continue;
            if (handlers.All(h => h is Selectable s && !s.interactable)) throw new PlayerError(t.name + " is disabled");
            foreach (IPointerClickHandler h in handlers)
                try { h.OnPointerClick(data); } catch (Exception e) { Engine.Report(e); }
            return;
        }
        throw new PlayerError("nothing to click at " + g.name);
    }
}
