using System;
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// Tells the user that the feature is for VIP members, loaded under the Canvas by UIBaseManger.
/// Closing it calls back the opener.
/// </summary>
public class VipPanel : MonoBehaviour
{
    public static VipPanel Instance;
    public Button closeBtn;
    private Action closeCallBack;

    void Awake()
    {
        Instance = this;
        closeBtn.onClick.AddListener(() =>
        {
            gameObject.SetActive(false);
            closeCallBack();
        });
    }

    public void Open(Action callBack)
    {
        closeCallBack = callBack;
        gameObject.SetActive(true);
        transform.SetAsLastSibling();
    }
}
