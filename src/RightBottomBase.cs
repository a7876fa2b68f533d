using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// The 2D menu of the bottom-right corner: save and quotation of the design. Init readies it each
/// time RightBottomPanel shows it.
/// </summary>
public class RightBottomBase : MonoBehaviour
{
    public Button saveBtn;
    public Button quotaionBtn;

    public void Init()
    {
        // Called on every show, so the listeners are replaced rather than stacked.
        saveBtn.onClick.RemoveAllListeners();
        saveBtn.onClick.AddListener(() => UIBaseManger.GetWindow<TopOpratePanel>().saveBtnAction());
        quotaionBtn.onClick.RemoveAllListeners();
        quotaionBtn.onClick.AddListener(() => CUserInterface.userInterface.fnGetPrintData());
    }
}
