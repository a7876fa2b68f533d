using System;
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// On the Canvas. Keeps one view of each UIView type, loading Resources/UI/&lt;Type&gt; under the
/// Canvas the first time it is opened.
/// </summary>
public class UIManger : MonoBehaviour
{
    public static UIManger Instance;
    private Dictionary<Type, UIView> views = new Dictionary<Type, UIView>();

    void Awake()
    {
        Instance = this;
    }

    /// <summary>Shows the one view of type T, loading and initialising it first if needed.</summary>
    public T OpenPanel<T>() where T : UIView
    {
        UIView view;
        if (!views.TryGetValue(typeof(T), out view))
        {
            view = UIBaseManger.LoadPanel(typeof(T).Name, transform).GetComponent<T>();
            views[typeof(T)] = view;
            view.Init();
        }
        view.gameObject.SetActive(true);
        view.transform.SetAsLastSibling();
        return (T)view;
    }
}
