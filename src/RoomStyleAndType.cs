using System.Collections.Generic;
using LitJson;
using UnityEngine;

/// <summary>
/// 房间功能（类型）与风格及其编码（Resources/RoomStyleAndType），省市区（Resources/Regions），渲染中标记。
/// </summary>
public class RoomStyleAndType : MonoBehaviour
{
    public static RoomStyleAndType Instance;

    public List<string> CurrentRangeType = new List<string>();
    public List<string> CurrentRangeStyle = new List<string>();
    /// <summary>省 → 市 → 区县。</summary>
    public Dictionary<string, Dictionary<string, List<string>>> proviceDic;
    /// <summary>云渲染进行中。</summary>
    public bool IsRender;

    RoomCodeData data;

    void Awake()
    {
        Instance = this;
        data = JsonMapper.ToObject<RoomCodeData>(Resources.Load<TextAsset>("RoomStyleAndType").text);
        foreach (RoomCodeItem item in data.RoomTypes)
        {
            CurrentRangeType.Add(item.Name);
        }
        foreach (RoomCodeItem item in data.RoomStyles)
        {
            CurrentRangeStyle.Add(item.Name);
        }
        proviceDic = JsonMapper.ToObject<Dictionary<string, Dictionary<string, List<string>>>>(Resources.Load<TextAsset>("Regions").text);
    }

    /// <summary>风格编码对应的名称，没有则为空串。</summary>
    public string FindRoomStyleByCode(int code)
    {
        RoomCodeItem item = data.RoomStyles.Find(s => s.Code == code);
        return item != null ? item.Name : string.Empty;
    }

    /// <summary>风格名称对应的编码，没有则为 0。</summary>
    public int FindRStyleCodeByName(string name)
    {
        RoomCodeItem item = data.RoomStyles.Find(s => s.Name == name);
        return item != null ? item.Code : 0;
    }

    /// <summary>房间功能名称对应的编码，没有则为 0。</summary>
    public int FindRTypeCodeByName(string name)
    {
        RoomCodeItem item = data.RoomTypes.Find(s => s.Name == name);
        return item != null ? item.Code : 0;
    }
}

public class RoomCodeItem
{
    public int Code;
    public string Name;
}

public class RoomCodeData
{
    public List<RoomCodeItem> RoomTypes;
    public List<RoomCodeItem> RoomStyles;
}
