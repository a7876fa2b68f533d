using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;

/// <summary>
/// On the Canvas. Keeps one window of each UIBase type, loading Resources/UI/&lt;Type&gt; under the
/// Canvas the first time it is asked for. At start it loads the global panels (loading, toast,
/// VIP) and opens the main UI.
/// </summary>
public class UIBaseManger : MonoBehaviour
{
    public static UIBaseManger Instance;
    private Dictionary<Type, UIBase> windows = new Dictionary<Type, UIBase>();

    void Awake()
    {
        Instance = this;
        foreach (string name in new[] { "LoadingPanel", "AlertGlobalTipPanel", "VipPanel" })
        {
            LoadPanel(name, transform).SetActive(false);
        }
    }

    void Start()
    {
        Open();
    }

    /// <summary>
    /// The one window of type T; a new one is loaded, initialised and left hidden until opened.
    /// </summary>
    public static T GetWindow<T>() where T : UIBase
    {
        UIBase window;
        if (!Instance.windows.TryGetValue(typeof(T), out window))
        {
            GameObject go = LoadPanel(typeof(T).Name, Instance.transform);
            window = go.GetComponent<T>();
            Instance.windows[typeof(T)] = window;
            window.Init();
            go.SetActive(false);
        }
        return (T)window;
    }

    /// <summary>A copy of the prefab Resources/UI/&lt;name&gt; under parent, named as the prefab.</summary>
    public static GameObject LoadPanel(string name, Transform parent)
    {
        GameObject go = Instantiate(Resources.Load<GameObject>("UI/" + name), parent);
        go.name = name;
        return go;
    }

    /// <summary>Closes the open popups.</summary>
    public static void ClosePopPanel()
    {
        CloseWindows(true);
    }

    /// <summary>Closes every open window, the main UI included.</summary>
    public static void CloseOpenPane()
    {
        CloseWindows(false);
    }

    static void CloseWindows(bool popupsOnly)
    {
        // A window's Close may load another window, so the loop runs over a copy.
        foreach (UIBase window in Instance.windows.Values.ToList())
        {
            if ((window.IsPopup || !popupsOnly) && window.gameObject.activeSelf)
            {
                window.Close();
            }
        }
    }

    /// <summary>Shows the main UI: the side catalogue, the bottom-right menu and the top bar.</summary>
    public void Open()
    {
        GetWindow<LeftMenuManger>().Open(string.Empty);
        GetWindow<RightBottomPanel>().Open(string.Empty);
        GetWindow<TopOpratePanel>().Open(string.Empty);
    }
}
