/*
 * Wires the 3D bottom-right menu buttons to render, panorama, capture, picture library, save and
 * quotation actions. The menu hides when a click lands outside any UI element.
 */
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.EventSystems;

public class RightBottom3DPanel : MonoBehaviour {

    public Button renderBtn;

    public Button GeneratePanoBtn;

	public Button captureBtn;

	public Button libraryBtn;

    public Button saveBtn;

    public Button quotaionBtn;
	// Use this for initialization
	void Start () {
        // The render type panel opens only when the device is online, the user is a VIP and no
        // render is running. A non-VIP user gets VipPanel with an empty callback instead.
        renderBtn.onClick.AddListener(() => 
        {
            if (ZFTools.IsConnectInternet())
            {
                bool state = ZFTools.IsVip;
                if (state)
                {
                    if (RoomStyleAndType.Instance.IsRender)
                    {
                        AlertGlobalTipPanel.Instance.ShowTipsMessgae("正在渲染请稍后重试....", 5);
                        return;
                    }
                    UIBaseManger.ClosePopPanel();
                    UIBaseManger.GetWindow<RenderImageTypePanel>().Open("");
                }
                else
                {
                   
                    VipPanel.Instance.Open(() => { });
                }
            }
            else {
				AlertGlobalTipPanel.Instance.ShowTipsMessgae("没有检查到网络，请检查网络", 5);
            }
     
        });


        GeneratePanoBtn.onClick.AddListener(() =>
        {

            UIBaseManger.ClosePopPanel();
            UIBaseManger.GetWindow<GenerateKrPanoNavUrlPanel>().Open("");
        });
		captureBtn.onClick.AddListener(() => {
			ZFTools.HideAlert();
            CUserInterface.userInterface.fnProCaptureEffectPicture("");
		});
		libraryBtn.onClick.AddListener(() => {
			UIBaseManger.GetWindow<PictureLibraryPanel>().Open("");
			// The menu hides itself once the library opens.
			this.gameObject.SetActive(false);
		});
        saveBtn.onClick.AddListener(() =>
        {
            //先保存作品
            PCController.saveStatus = 1;
            SaveDataBaseDto saveDataBaseDto = new SaveDataBaseDto(1, 1);
            // PCController.saveStatus is already 1 when this save JSON is sent.
            CUserInterface.userInterface.fnModifySaveDataBase(saveDataBaseDto.toJsonStr());
        });
        quotaionBtn.onClick.AddListener(() => {
            CUserInterface.userInterface.fnGetPrintData();
        });

	}
	
	// Update is called once per frame
	void Update () {
		//当该面板为激活状态点击面板外隐藏面板
		if(Input.GetMouseButtonDown(0) && this.gameObject.activeSelf && !EventSystem.current.IsPointerOverGameObject()){
			// A left click that hits no UI element closes the menu, while clicks on its own
			// buttons keep it open.
			this.gameObject.SetActive(false);
        }
	}
}
