using System;
using System.IO;
using System.Text;
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// 通用工具：客户、本地文件、加载框与提示、VIP 状态、输入检查。
/// </summary>
public static class ZFTools
{
    const string CurSelectClientKey = "CurSelectClientData";

    /// <summary>VIP 状态：取自服务器的回答（ShareMethods 启动时询问）。</summary>
    public static bool IsVip { get; set; }

    /// <summary>本地文件根目录（Logos 等都在这里）。</summary>
    public static string GeneralPath
    {
        get { return Application.persistentDataPath; }
    }

    public static int GetCustomerID()
    {
        return PCController.Settings.CustomerID;
    }

    /// <summary>缓存菜单树，LeftMenuManger.ReadMenuToLocal 从 PCController.clientMenuPath 读回。</summary>
    public static void SaveLeftMenuTxt(string json)
    {
        File.WriteAllText(PCController.clientMenuPath, json, Encoding.UTF8);
    }

    public static void OpenLoadingPanel(string message)
    {
        LoadingPanel.loadingPanel.openLoading(message);
    }

    public static void CloseLoadingPanel()
    {
        LoadingPanel.loadingPanel.closeLoading();
    }

    public static bool isExit(string path)
    {
        return File.Exists(path);
    }

    /// <summary>读取本地图片为 Sprite。</summary>
    public static Sprite DisplaySprite(string path)
    {
        if (!File.Exists(path))
        {
            return null;
        }
        Texture2D tex = new Texture2D(2, 2);
        tex.name = Path.GetFileNameWithoutExtension(path);
        tex.LoadImage(File.ReadAllBytes(path));
        return Sprite.Create(tex, new Rect(0, 0, tex.width, tex.height), new Vector2(0.5f, 0.5f));
    }

    /// <summary>Resources/Art/&lt;folder&gt;/&lt;name&gt; 的图片。</summary>
    public static Sprite LoadSprite(string name, string folder)
    {
        return Resources.Load<Sprite>("Art/" + folder + "/" + name);
    }

    public static bool IsConnectInternet()
    {
        return Application.internetReachability != NetworkReachability.NotReachable;
    }

    public static void HideAlert()
    {
        AlertGlobalTipPanel.Instance.gameObject.SetActive(false);
    }

    public static void AlertTips(string message, float time)
    {
        AlertGlobalTipPanel.Instance.ShowTipsMessgae(message, time);
    }

    public static string GetCurSelectClientDataJsonStr()
    {
        return PlayerPrefs.GetString(CurSelectClientKey, string.Empty);
    }

    public static void SetCurSelectClientDataJsonStr(string json)
    {
        PlayerPrefs.SetString(CurSelectClientKey, json);
        PlayerPrefs.Save();
    }

    public static string GetNowTime()
    {
        return DateTime.Now.ToString("yyyy-MM-dd HH:mm:ss");
    }

    /// <summary>输入须是 min 到 max 之间的数字，否则提示并返回 false。</summary>
    public static bool JudgeInput(InputField input, float min, float max)
    {
        float value;
        if (!float.TryParse(input.text, out value) || value < min || value > max)
        {
            AlertTips(string.Format("请输入{0}到{1}之间的数字", min, max), 3f);
            return false;
        }
        return true;
    }

    /// <summary>收藏或取消收藏方案（服务器保存），callback 报告是否成功。</summary>
    public static void RoomSolutionState(bool isFavorite, string solutionGUID, Action<bool> callback)
    {
        PCController.pcController.personSetSolutionFavorite(solutionGUID, isFavorite, (state, data) =>
        {
            callback(state && data.IsOperationSuccess);
        });
    }
}
