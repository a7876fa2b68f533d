using System;
using System.IO;
using System.Text;
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// Shared helpers: the customer, local files, the loading panel and tips, the VIP state, input checks.
/// </summary>
public static class ZFTools
{
    const string CurSelectClientKey = "CurSelectClientData";

    /// <summary>VIP state, as the server answers it when ShareMethods starts.</summary>
    public static bool IsVip { get; set; }

    /// <summary>Root of the local files (Logos and the like).</summary>
    public static string GeneralPath
    {
        get { return Application.persistentDataPath; }
    }

    public static int GetCustomerID()
    {
        return PCController.Settings.CustomerID;
    }

    /// <summary>Caches the menu tree at PCController.clientMenuPath, where LeftMenuManger reads it back.</summary>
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

    /// <summary>A local image file as a Sprite, or null when there is no such file.</summary>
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

    /// <summary>The image at Resources/Art/&lt;folder&gt;/&lt;name&gt;.</summary>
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

    /// <summary>The input must be a number from min to max; otherwise a tip shows and it returns false.</summary>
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

    /// <summary>Favourites or unfavourites a solution on the server; callback gets whether it worked.</summary>
    public static void RoomSolutionState(bool isFavorite, string solutionGUID, Action<bool> callback)
    {
        PCController.pcController.personSetSolutionFavorite(solutionGUID, isFavorite, (state, data) =>
        {
            callback(state && data.IsOperationSuccess);
        });
    }
}
