using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// The top bar of the main UI, with the save button.
/// </summary>
public class TopOpratePanel : UIBase
{
    public Button saveBtn;

    public override void Init()
    {
        saveBtn.onClick.AddListener(saveBtnAction);
    }

    /// <summary>
    /// Saves the design as the 3D menu's save does; the path ends in SaveClientSolutionPanel.
    /// </summary>
    public void saveBtnAction()
    {
        PCController.saveStatus = 1;
        SaveDataBaseDto saveDataBaseDto = new SaveDataBaseDto(1, 1);
        CUserInterface.userInterface.fnModifySaveDataBase(saveDataBaseDto.toJsonStr());
    }
}
