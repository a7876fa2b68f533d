using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// Smart design ("智能"), a single panel inside LeftMenuManger. Start runs the automatic room
/// generation on the open design in the chosen style and shows the cancel button (AiRoomCancelPanel).
/// </summary>
public class AIRoomPanel : LeftSingleBase
{
    public Dropdown styleDrop;
    public Button startBtn;
    public Button closeBtn;

    public override void Init()
    {
        // The cancel panel lives at the root and hides itself in its Start, so it is made now,
        // well before the first generation opens it.
        UIBaseManger.LoadPanel("AiRoomCancelPanel", null);
        startBtn.onClick.AddListener(() =>
        {
            AiRoomCancelPanel.Instance.Open();
            CUserInterface.userInterface.fnStartAiRoom(styleDrop.captionText.text);
            Close();
        });
        closeBtn.onClick.AddListener(Close);
    }

    public override void Open()
    {
        base.Open();
        styleDrop.ClearOptions();
        styleDrop.AddOptions(RoomStyleAndType.Instance.CurrentRangeStyle);
    }
}
