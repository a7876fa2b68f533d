using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// Messages handed to the outer app: the last one of each kind is kept and logged.
/// </summary>
public class UnityToPC : MonoBehaviour
{
    public static UnityToPC unityToPC;

    Dictionary<string, string> lastMessages = new Dictionary<string, string>();

    void Awake()
    {
        unityToPC = this;
    }

    public void Send(string kind, string message)
    {
        lastMessages[kind] = message;
        Debug.Log("UnityToPC " + kind + ": " + message);
    }

    /// <summary>The last message of the kind, or null.</summary>
    public string Last(string kind)
    {
        string message;
        return lastMessages.TryGetValue(kind, out message) ? message : null;
    }

    /// <summary>The cloud-render request JSON.</summary>
    public string RenderResultJson
    {
        get { return Last("RenderResultJson"); }
        set { Send("RenderResultJson", value); }
    }
}
