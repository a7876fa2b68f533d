using System;
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// Asks whether to delete; the answer goes to the callback given to SetContent.
/// </summary>
public class ClickToDeletePanel : UIBase
{
    public Text titleText;
    public Button sureBtn;
    public Button cancelBtn;
    private Action<bool> callBack;

    public override void Init()
    {
        IsPopup = true;
        sureBtn.onClick.AddListener(() => Answer(true));
        cancelBtn.onClick.AddListener(() => Answer(false));
    }

    public void SetContent(string title, Action<bool> action)
    {
        callBack = action;
        titleText.text = title;
        Open(title);
    }

    private void Answer(bool state)
    {
        Close();
        callBack(state);
    }
}
