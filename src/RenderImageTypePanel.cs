/*
 * Shows the render sizes and coin prices returned by the service as clickable tiles, and starts a
 * render when the user has enough coins. Open clears old tiles and sends two requests:
 * RenderCountCallBack stores the coin balance in count, and the list callback builds one tile per
 * image type. In home mode a tile click only records rendertype, and RenderBtn then calls
 * ClickRenderType. In other modes a tile click calls ClickRenderType at once. A home-mode render
 * is submitted here, and the submit callback registers the task and hands it to StartRenderPanel.
 */
using System.Collections.Generic;
using LitJson;
using UnityEngine.UI;
using UnityEngine;
using System;

public class RenderImageTypePanel : UIBase
{

	public Button closeBtn;
	public Button RenderBtn;
	public GameObject prefab;
	public Transform parent;

    private int nowTimer = 0;

	/// <summary>
	/// Image type of the render being submitted. ClickRenderType sets it before the request is
	/// built, and the submit callback reads it again for the photo list entry.
	/// </summary>
	private int curRenderType;
    private int renderTaskID;

    private List<GetRenderFeeImageTypeData>  ListData { get;  set; }

    /// <summary>
    /// Tile picked in home mode, with 0 meaning nothing picked. It is reset on each Open, and
    /// RenderBtn sends it.
    /// </summary>
    private int rendertype = 0;
    /// <summary>
    /// Coin balance from the last successful coin reply, compared against each type's Price.
    /// </summary>
    private double count;

	/// <summary>
	/// 延时
	/// </summary>
	private float timerCount = 600;

	public override void Init()
	{
		// RenderBtn passes the field, so in home mode it submits whichever tile was clicked last.
		RenderBtn.onClick.AddListener(() => {
			ClickRenderType(rendertype);

		});
		closeBtn.onClick.AddListener(()=> {
			Close();
		});
	}

	public override void Open(string str)
	{
		base.Open(str);
        rendertype = 0;

        // Orbit rotation stops while the panel is open, and Close turns it back on.
        if (GlobalObject.camera3D != null && ShareMethods.is3D)
        {
            GlobalObject.camera3D.gameObject.GetComponent<TBOrbit>().isrotate = false;
        }

        //清除之前渲染选项
        if (parent.childCount > 0)
        {
            // Walking backwards keeps the remaining indices valid, because DestroyImmediate
            // detaches each child at once.
            for (int i = parent.childCount - 1; i >= 0; i--)
            {
                DestroyImmediate(parent.GetChild(i).gameObject);
            }
        }
        // Both replies arrive through callbacks, so a click before the coin reply compares prices
        // against whatever count already holds.
        PCController.pcController.personGetRenderCoin(ZFTools.GetCustomerID(), RenderCountCallBack);
        PCController.pcController.personnGetRenderType(ZFTools.GetCustomerID(), RenderCallBack);
	}

	

	public override void Close()
	{
		base.Close();
        RenderBtn.gameObject.SetActive(false);

        if (GlobalObject.camera3D != null && ShareMethods.is3D)
        {
            GlobalObject.camera3D.gameObject.GetComponent<TBOrbit>().isrotate = true;
        }
	}

	/// <summary>
	/// Only a successful, non-empty reply builds tiles and shows RenderBtn; any other reply leaves
	/// the panel without tiles.
	/// </summary>
	private void RenderCallBack(bool state, GetRenderFeeReponseResultData data)
	{
        //档次获取成功
        if (data.IsOperationSuccess && data.Result.Count > 0)
        {
            // Kept for ClickRenderType to look up prices. The whole list is stored, including type
            // 3 when its tile is skipped in home mode.
            ListData = data.Result;

            for (int i = 0; i < data.Result.Count; i++)
            {
                //户型优化不显示4096
                if (DrawRoomScript.drawRoomScript.AppCurrentMode == AppMode.HomeMode && data.Result[i].ImageType == 3)
                {
                    continue;
                }
                GameObject go = GameObject.Instantiate<GameObject>(prefab);
                go.transform.SetParent(parent);
                // The tile is named after its image type so the click handlers can parse it back;
                // e.g. type 2 gives the name 2, and a click passes 2.
                go.name = data.Result[i].ImageType.ToString();
                go.transform.localEulerAngles = Vector3.zero;
                go.transform.localScale = Vector3.one;
                go.GetComponent<Image>().sprite = ZFTools.LoadSprite(data.Result[i].ImageType.ToString(),"2D");
                // Types 1 to 4 get fixed pixel sizes. Type 1 is labelled free instead of priced,
                // and any other type keeps the prefab's texts.
                switch (data.Result[i].ImageType)
                {
                    case 1:
                        go.transform.Find("type").GetComponent<Text>().text = string.Format("{0}*{1}", 800, 600);
                        go.transform.Find("coin").GetComponent<Text>().text = "免费";
                        break;
                    case 2:
                        go.transform.Find("type").GetComponent<Text>().text = string.Format("{0}*{1}", 2048, 1536);
                        go.transform.Find("coin").GetComponent<Text>().text = string.Format("{0}渲染币",data.Result[i].Price);
                        break;
                    case 3:
                        go.transform.Find("type").GetComponent<Text>().text = string.Format("{0}*{1}", 4096, 2048);
                        go.transform.Find("coin").GetComponent<Text>().text = string.Format("{0}渲染币", data.Result[i].Price);
                        break;
                    case 4:
                        go.transform.Find("type").GetComponent<Text>().text = string.Format("{0}*{1}", 4000, 3000);
                        go.transform.Find("coin").GetComponent<Text>().text = string.Format("{0}渲染币", data.Result[i].Price);
                        break;
                    default:
                        break;
                }
                if (DrawRoomScript.drawRoomScript.AppCurrentMode == AppMode.HomeMode)
                {
                    // In home mode a click only selects the tile; the render starts from
                    // RenderBtn.
                    go.GetComponent<Button>().onClick.AddListener(() => {

                        rendertype = int.Parse(go.name);


                    });
                }
                else
                {

                   

                    go.GetComponent<Button>().onClick.AddListener(() => {

                        ClickRenderType(int.Parse(go.name));


                    });
                }

            }
            // Close hides RenderBtn, and only this branch shows and re-enables it, in home mode.
            if (DrawRoomScript.drawRoomScript.AppCurrentMode == AppMode.HomeMode)
            {
                RenderBtn.gameObject.SetActive(true);
                RenderBtn.enabled = true;
            }
        }
	}

    /// <summary>
    /// The parameter hides the field of the same name. Callers pass either that field (RenderBtn)
    /// or a parsed tile name.
    /// </summary>
    private void ClickRenderType(int rendertype)
    {

        // Only home mode warns about a missing choice; in other modes a 0 does nothing.
        if (DrawRoomScript.drawRoomScript.AppCurrentMode == AppMode.HomeMode && rendertype == 0)
        {
            PCController.pcController.showAlertMessage("请先选择渲染类型", 3f);
            return;

        } 

        //点击某一项获取渲染币消耗
        if (rendertype != 0)
        {
            foreach (var item in ListData)
            {
                // The entry matching the chosen type decides the outcome. A Price of 20 with count
                // 20 goes ahead, while a Price of 21 shows the shortage alert and ends the search.
                if (item.ImageType == rendertype)
                {
                    //渲染币足够
                    if (item.Price <= count)
                    {

                        if (DrawRoomScript.drawRoomScript.AppCurrentMode == AppMode.HomeMode)
                        {
                            // Disabling RenderBtn blocks a second submit until the list callback
                            // enables it again.
                            RenderBtn.enabled = false;

                            // Must be set before RetrunRequestData, which copies it into
                            // ExportImageType.
                            curRenderType = item.ImageType;
                            CUserInterface.userInterface.fnGetCloudRenderJSON();

                            UIBaseManger.CloseOpenPane();
                            Close();

                            // The request is built after fnGetCloudRenderJSON and takes its
                            // InputJson from UnityToPC.unityToPC.RenderResultJson.
                            SubmitRenderRequestData data = RetrunRequestData();
                            // Resolves to the RenderCallBack overload that takes
                            // SubmitRenderReponseResultData.
                            PCController.pcController.personSubmitRender(data, RenderCallBack);
                            AlertGlobalTipPanel.Instance.ShowTipsMessgae("开始渲染...", 5);

                           
                        }
                        else
                        {

                            // Outside home mode nothing is submitted here. Type 3 sets the
                            // panorama flag and other types set the cloud render status, and
                            // StartRenderPanel receives the type before it opens.
                            if (rendertype != 3)
                            {
                                CUserInterface.userInterface.fnSetCloudRenderStatus("1");
                            }
                            else
                            {
                                CSencesController.Instance.fnSetCurCloudPanorama("1");
                            }
                           
                            UIBaseManger.CloseOpenPane();
                           
                            UIBaseManger.GetWindow<StartRenderPanel>().SetImageType(rendertype);

                            UIBaseManger.GetWindow<StartRenderPanel>().Open("");
                          

                            Close();
                        }
                    }//渲染币不足
                    else
                    {
                        PCController.pcController.showAlertMessage("渲染币不足，重新选择", 3f);
                        break;
                    }
                }
            }
        }
     
    }

    /// <summary>
    /// 拼接渲染去必要数据
    /// </summary>
    /// <returns></returns>
    private SubmitRenderRequestData RetrunRequestData()
    {
        //渲染需要url
        string url = UnityToPC.unityToPC.RenderResultJson;

        // Combines the customer, the chosen type, the selected room and the current solution's
        // GUID into one submit request.
        SubmitRenderRequestData data = new SubmitRenderRequestData();
        data.CustomerID = ZFTools.GetCustomerID();
        data.ExportImageType = curRenderType;
        data.InputJson = url;
        data.RoomGUID = ShareMethods.currentClickRoomGUID;
        data.SolutionGUID = ShareMethods.currentProgramData.gUID;
        return data;
    }
    /// <summary>
    /// On success the task id goes into the photo list under a fresh GUID, and StartRenderPanel
    /// starts polling it. In either case the popup closes and UIBaseManger reopens.
    /// </summary>
    private void RenderCallBack(bool state, SubmitRenderReponseResultData data)
    {
        //渲染提交成功
        if (data.IsOperationSuccess)
        {
            renderTaskID = data.Result.RenderTaskID;

            //渲染列表新增
            AddScreenshotRelationship renderInventory = new AddScreenshotRelationship();
            renderInventory.CloudRenderID = renderTaskID;
            renderInventory.Type = curRenderType;
            renderInventory.gUID = System.Guid.NewGuid().ToString();
            string renderListJson = JsonMapper.ToJson(renderInventory);
            // The new entry is sent as a LitJson string.
            CUserInterface.userInterface.fnAddCloudRenderToPhotoList(renderListJson);

            // StartRenderPanel gets the same GUID as the photo list entry, so both refer to one
            // item.
            UIBaseManger.GetWindow<StartRenderPanel>().tempGUID = renderInventory.gUID;
            UIBaseManger.GetWindow<StartRenderPanel>().starGetRenderingStatus(renderInventory.CloudRenderID, renderInventory.CloudRenderProgress);

            // The solution is then saved through TopOpratePanel.
            UIBaseManger.GetWindow<TopOpratePanel>().saveBtnAction();

        }
        else
        {
            PCController.pcController.showAlertMessage(data.ErrorMessage, 3f);
        }
       
        UIBaseManger.ClosePopPanel();
        UIBaseManger.Instance.Open();

    }

    /// <summary>
    /// A failed reply leaves count at its previous value.
    /// </summary>
    private void RenderCountCallBack(bool state,  GetRenderCoinReponseData data)
    {
        //渲染币
        if (data.IsOperationSuccess)
        {
            count = data.Result;
        }
    }

    public class RenderTyepNode{
        public GameObject  item;
        public Image mainImage;
        public Image typeImage;
        public Text typeText;
        public Text coinText;
    }
}
