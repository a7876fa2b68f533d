/*
 * Edits or deletes a 2D room. Open fills the style, function and height fields from the room JSON,
 * and confirm or delete send the room object, tagged with a method name, through fnModify2DWall.
 */
using UnityEngine;
using UnityEngine.UI;
using LitJson;
public class RoomChickMessage2DPanel : UIBase {

	public Button  closeBtn;
	public Button  sureBtn;
    public Dropdown   functionDrop;
    public Dropdown   styleDrop;
	public InputField	heigtInput;

	public Button delBtn;

    /// <summary>
    /// Each read parses JsonValue again into a fresh object. Changes to one result survive only if
    /// that same object is passed on, as SureClick does.
    /// </summary>
    private ChangeType CType
    {
        get { return JsonMapper.ToObject<ChangeType>(JsonValue); }

    }

    public override void Init()
    {
        IsPopup = true;
        closeBtn.onClick.AddListener(()=> {
          
			Close ();
        });
		sureBtn.onClick.AddListener (SureClick);
		delBtn.onClick.AddListener (()=>{
			// Deletion waits for ClickToDeletePanel to call IsClickBack, and only a true answer
			// sends delete_Room.
			UIBaseManger.GetWindow<ClickToDeletePanel>().SetContent("删除房间",IsClickBack);
		});

        functionDrop.ClearOptions();
        styleDrop.ClearOptions();
		// Options are filled once from RoomStyleAndType, so the index searches in Open run over
		// these same lists.
		functionDrop.AddOptions (RoomStyleAndType.Instance.CurrentRangeType);
        styleDrop.AddOptions(RoomStyleAndType.Instance.CurrentRangeStyle);
    }

	void IsClickBack(bool state){
		if (state) {
			CombineMethod ("delete_Room",CType);
			Close();
		} else {
			return;
		}
    }
    public override void Open(string str)
    {
        base.Open(str);

        styleDrop.captionText.text = RoomStyleAndType.Instance.FindRoomStyleByCode(CType.paramsAry.roomStyleID);
        string styleString = RoomStyleAndType.Instance.FindRoomStyleByCode(CType.paramsAry.roomStyleID);
        styleDrop.value = 0;
        // Selects the option whose text equals the room's style name, or leaves index 0 when none
        // does.
        for (int i = 0; i < RoomStyleAndType.Instance.CurrentRangeStyle.Count; i++)
        {
            if (RoomStyleAndType.Instance.CurrentRangeStyle[i].Equals(styleString))
            {
                styleDrop.value = i;
                break;
            }
        }
        functionDrop.captionText.text = CType.paramsAry.RoomName;

        // A null room name gets a placeholder caption.
        if (CType.paramsAry.RoomName == null)
        {
            functionDrop.captionText.text = "未命名";
        }
        functionDrop.value = 0;
		for (int i = 0; i < RoomStyleAndType.Instance.CurrentRangeType.Count; i++)
        {
            if (RoomStyleAndType.Instance.CurrentRangeType[i].Equals(CType.paramsAry.RoomName))
            {
                functionDrop.value = i;
                break;
            }
        }
        // F0 rounds away decimals, e.g. 2800.6 is shown as 2801.
        heigtInput.text = CType.paramsAry.RoomHeight.ToString("F0");
    }
	//点击确定
	private void SureClick(){
		//过滤判断

		if (!ZFTools.JudgeInput(heigtInput, 10, 100000000))
		{
			// Nothing is sent unless ZFTools.JudgeInput accepts the height field checked against
			// 10 and 100000000.
			return;
		}
		ChangeType chang = CType;
		chang.paramsAry.RoomName = functionDrop.captionText.text;
		// Captions are turned back into codes through RoomStyleAndType lookups, and the height is
		// parsed from the accepted text.
		chang.paramsAry.roomStyleID = RoomStyleAndType.Instance.FindRStyleCodeByName(styleDrop.captionText.text);
		chang.paramsAry.romeTypeCode = RoomStyleAndType.Instance.FindRTypeCodeByName (functionDrop.captionText.text);
		chang.paramsAry.height = double.Parse(heigtInput.text);
		CombineMethod("sure_ChangeRoom", chang);
		Close();
	}
	//拼接方法
	private void CombineMethod(string str,ChangeType ct){
	// The method name is stored inside the object before it is serialised.
	ct.methodType = str;
     CUserInterface.userInterface.fnModify2DWall( JsonMapper.ToJson(ct));
	}

}
