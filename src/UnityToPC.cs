using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// 交给外层应用的消息：每种消息保留最后一条，并写入日志。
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

    /// <summary>该种消息的最后一条，没有则为 null。</summary>
    public string Last(string kind)
    {
        string message;
        return lastMessages.TryGetValue(kind, out message) ? message : null;
    }

    /// <summary>云渲染请求的 JSON。</summary>
    public string RenderResultJson
    {
        get { return Last("RenderResultJson"); }
        set { Send("RenderResultJson", value); }
    }
}
