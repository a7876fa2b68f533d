using System.Collections.Generic;
using LitJson;
using UnityEngine;

/// <summary>
/// Room functions (types) and styles with their codes (Resources/RoomStyleAndType), provinces, cities
/// and counties (Resources/Regions), and whether a cloud render is running.
/// </summary>
public class RoomStyleAndType : MonoBehaviour
{
    public static RoomStyleAndType Instance;

    public List<string> CurrentRangeType = new List<string>();
    public List<string> CurrentRangeStyle = new List<string>();
    /// <summary>Province → city → counties.</summary>
    public Dictionary<string, Dictionary<string, List<string>>> proviceDic;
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

    /// <summary>The style's name, or an empty string for an unknown code.</summary>
    public string FindRoomStyleByCode(int code)
    {
        RoomCodeItem item = data.RoomStyles.Find(s => s.Code == code);
        return item != null ? item.Name : string.Empty;
    }

    /// <summary>The style's code, or 0 for an unknown name.</summary>
    public int FindRStyleCodeByName(string name)
    {
        RoomCodeItem item = data.RoomStyles.Find(s => s.Name == name);
        return item != null ? item.Code : 0;
    }

    /// <summary>The room function's code, or 0 for an unknown name.</summary>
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
