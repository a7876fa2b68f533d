/*
 * Collects customer details and solution metadata and saves them through
 * PCController.pcController.saveHouseLayoutSolution. Init wires the buttons, fills the dropdowns,
 * records the scroll view geometry and prebuilds five thumbnails. Open parses its string argument
 * into dto, restores the customer from the JSON stored by ZFTools or starts a new one, and shows
 * one downloaded thumbnail per solution texture. Clicking a thumbnail stores its GUID in
 * recorGUID; SaveClickHandle turns that into the main-photo flag, and Close clears it. Customer
 * data is written back to the ZFTools store whenever a customer is chosen or saved.
 */
using UnityEngine;
using LitJson;
using System.Collections.Generic;
using UnityEngine.UI;
using System.Collections;
using System;
using System.IO;
public class SaveClientSolutionPanel : UIBase
{
    public Button cancleBtn;
    public Button saveBtn;
    public Button oldClientsBtn;
    public Button expandBtn;    //展开按钮

    public InputField titleInput;
    public InputField contactName;  //联系人
    public InputField telephoneInput;   //电话
    public InputField effectInput;
    

    public int houseType;

#region 监听更改事件
    public Dropdown houseStyle;
    public Dropdown houseBuild;
    public InputField villageName;

    public Dropdown province;
    public Dropdown city;
    public Dropdown country;
#endregion

    public GameObject scrollView;

    public Transform imageParent;
    public GameObject imagePrefab;

    public Transform togglesParent;
    /// <summary>
    /// Collected in Init, inactive ones included; Open hides the one whose index equals
    /// PCController.CurrentRangeType.
    /// </summary>
    Toggle[] toggles;

    public GameObject hidePanel;    //展开后展开的另一部分

    /// <summary>
    /// Scroll view position and size recorded in Init; SizeState switches between them and the
    /// expanded layout.
    /// </summary>
    Vector3 originalPos;    //原始位置
    Vector2 originalSize;   //原始宽高

    /// <summary>
    /// GUID of the thumbnail clicked last. When it is empty, saving leaves the main-photo flags as
    /// they are.
    /// </summary>
    string recorGUID = string.Empty;

    List<string> _styleList = new List<string>()
    {
        "现代","欧式","中式","美式","日式","地中海","田园","新古典","东南亚","北欧","新中式","乡村","工业","混搭","后现代"
    };
    List<string> _houseBuild = new List<string>()
    {
            "一居","二居","三居","四居","五居","六居"
    };

    /// <summary>
    /// 符合结构的房客户信息
    /// </summary>
    ClientsResponseData clientData { get; set; }

    /// <summary>
    /// 解决方案包
    /// </summary>
    HouseLayoutSolutionDto dto { get; set; }

    bool _sizeState;

    public bool SizeState {
        get { return _sizeState; }

        private set
        {
            // Setting the current value returns early, so Open's SizeState = false does nothing on
            // a collapsed panel. Expanding sets the height to 815 and moves the view 238 below
            // originalPos, so both originals must be recorded first.
            if (_sizeState == value)
            {
                return;
            }
            if (value)
            {
                scrollView.transform.GetComponent<RectTransform>().sizeDelta = new Vector2(originalSize.x, 815);
                scrollView.transform.localPosition = new Vector3(originalPos.x, originalPos.y - 238, 0);
                BtnName.text = "收起 -";
            }
            else
            {
                scrollView.transform.GetComponent<RectTransform>().sizeDelta = originalSize;
                scrollView.transform.localPosition = originalPos;
                BtnName.text = "更多 +";
            }
            hidePanel.SetActive(value);
            _sizeState = value;
        }

    }

    Text btnName;
    public Text BtnName
    {
        get
        {
            // The button's Text is found among expandBtn's children on first use and cached.
            if (btnName == null)
            {
                btnName = expandBtn.GetComponentInChildren<Text>();
            }
            return btnName;
        }
    }



    public override void Init()
    {
        cancleBtn.onClick.AddListener(() =>
        {
            // If the panel was reached from the design or new-build button and saveStatus is still
            // 0, both flags are cleared and the personal scene loads. The panel closes in every
            // case.
            if (PCController.isDesignBtnClick || PCController.isNewBuildBtnClick)
            {
                //需要保存
                if (PCController.saveStatus == 0)
                {
                    PCController.isNewBuildBtnClick = false;
                    PCController.isDesignBtnClick = false;
                    UnityEngine.SceneManagement.SceneManager.LoadScene("Scene_Personal");
                    
                }
            }
            Close();
        });

        // The region lists are filled here and refilled whenever the province or city changes.
        RefreshProvinceAndCity();
        province.onValueChanged.AddListener((int index) => RefreshProvinceAndCity());
        city.onValueChanged.AddListener((int index) => RefreshProvinceAndCity());

        //选择客户界面
        oldClientsBtn.onClick.AddListener(() =>
        {
            UIBaseManger.GetWindow<SelectCutomerPanel>().OpenPanel(CallBack);
        });
        saveBtn.onClick.AddListener(SaveClickHandle);

        expandBtn.onClick.AddListener(() => SizeState = !SizeState);
        originalPos = scrollView.transform.localPosition;
        originalSize = scrollView.transform.GetComponent<RectTransform>().sizeDelta;
        hidePanel.SetActive(false);

        //风格列表
        houseStyle.ClearOptions();
        houseStyle.AddOptions(RoomStyleAndType.Instance.CurrentRangeStyle);
        //户型列表
        houseBuild.ClearOptions();
        houseBuild.AddOptions(_houseBuild);

        // Passing true includes inactive toggles, so indices stay the same after Open hides one.
        toggles = togglesParent.GetComponentsInChildren<Toggle>(true);


        // Prebuilds five thumbnail nodes; Open grows the pool when a solution has more textures.
        CreateImage(5);
    }

    /// <summary>
    /// 选择客户回调
    /// </summary>
    /// <param name="data"></param>
    void CallBack(ClientsResponseData data)
    {
        // The chosen customer replaces clientData and is stored through ZFTools, so a later Open
        // restores it. It also fills the three text fields.
        clientData = data;
        saveCurClientDataJson();
        SetCustomerInfo(data.Name, data.ContactName, data.PhoneNumber);
    }
    //构建客户信息存储
    void saveCurClientDataJson()
    {
        string  clientJson = JsonMapper.ToJson(clientData);
        ZFTools.SetCurSelectClientDataJsonStr(clientJson);
    }
    void SetCustomerInfo(string nameStr, string contactNameStr, string phoneNumberStr)
    {
        titleInput.text = nameStr;
        contactName.text = contactNameStr;
        telephoneInput.text = phoneNumberStr;
    }

    public override void Open(string str)
    {
        base.Open(str);
        // Each Open starts collapsed.
        SizeState = false;
        //面包信息解析
        dto = JsonMapper.ToObject<HouseLayoutSolutionDto>(str);


        // E.g. with CurrentRangeType 2, toggles[2] is hidden and all the others are shown.
        for(int i= 0; i < toggles.Length; i++)
        {
          
            if(i != PCController.CurrentRangeType)
            {
                toggles[i].gameObject.SetActive(true);
            }
            else
            {
                toggles[i].gameObject.SetActive(false);
            }
        }
       
        // An empty name is replaced by a prefix plus a ten-digit stamp running from the two-digit
        // year down to the minute.
        if(string.IsNullOrEmpty( dto.name))
        {
            effectInput.text ="效果图"+DateTime.Now.ToString("yyMMddHHmm");
        }
        else
        {
            effectInput.text = dto.name;
        }
       

        if (dto.houseSolutionArea != null)
        {
            villageName.text = dto.houseSolutionArea.CommunityName;
            // Picked by value: a pick refills the lower lists, and a dropdown shows its value when
            // first shown.
            province.value = province.options.FindIndex(o => o.text == dto.houseSolutionArea.Province);
            city.value = city.options.FindIndex(o => o.text == dto.houseSolutionArea.City);
            country.value = country.options.FindIndex(o => o.text == dto.houseSolutionArea.County);
            // houseBuild was filled from _houseBuild in Init, so the list index equals the option
            // index.
            houseBuild.value = _houseBuild.IndexOf(dto.houseSolutionArea.HouseType);

        }
        // A customer stored earlier through ZFTools takes priority. Otherwise a new customer with
        // a fresh GUID is started, and the three text fields keep their current text.
        string clientInfo = ZFTools.GetCurSelectClientDataJsonStr();
        //本地存储有当前选择客户信息
        if (!string.IsNullOrEmpty(clientInfo))
        {
            clientData = JsonMapper.ToObject<ClientsResponseData>(clientInfo);
            SetCustomerInfo(clientData.Name, clientData.ContactName, clientData.PhoneNumber);
        }
        //新生成
        else
        {
            clientData = new ClientsResponseData();

            clientData.GUID = System.Guid.NewGuid().ToString();
        }

        #region 轮播图部分
        // CreateImage returns false only when there is no prefab, and then no thumbnails are
        // shown. Pool node i mirrors texture i.
        if (CreateImage(dto.solutionTextures.Count))
        {
            for (int i = 0; i < dto.solutionTextures.Count; i++)
            {
                _imagePool[i].item.SetActive(true);

                if (dto.solutionTextures[i].isMainPhoto)
                {
                    // The mask marks the texture currently flagged as the main photo.
                    _imagePool[i].mask.SetActive(true);
                }
                else
                {
                    _imagePool[i].mask.SetActive(false);
                }
                _imagePool[i].guid = dto.solutionTextures[i].gUID;
                // Images load in a coroutine, and a failed download leaves that thumbnail's
                // previous sprite.
                StartCoroutine(LoadSprite(dto.solutionTextures[i].SmallImageUrl, _imagePool[i].image));
                // Assigning instead of adding keeps one handler per node across repeated Opens.
                EventTriggerListener.Get(_imagePool[i].item).onClick = ClickCallBack;
            }
   

        }


        #endregion
    }

    /// <summary>
    /// 被点击到的预制体
    /// </summary>
    /// <param name="go"></param>
    void ClickCallBack(GameObject go)
    {
        int num;
        // Nodes are named after their pool index in CreateImage, so the name maps back into
        // _imagePool.
        if (int.TryParse(go.name, out num))
        {
            recorGUID = _imagePool[num].guid;
            //主题切换
            foreach (var item in _imagePool)
            {
                // Only nodes carrying the clicked GUID show the mask, which moves the highlight to
                // the new pick.
                if (item.guid == recorGUID)
                {
                    item.mask.SetActive(true);
                }
                else
                {
                    item.mask.SetActive(false);
                }
            }
        }
    }

    IEnumerator LoadSprite(string url,Image image)
    {
        WWW bundle = new WWW(url);

        yield return bundle;

        // On a download error the image is left unchanged.
        if (bundle.isDone && string.IsNullOrEmpty (bundle.error))
        {
            Texture2D tempTex = bundle.texture;
            // The sprite covers the whole texture, with its pivot in the centre.
            Sprite tempSprite = Sprite.Create(tempTex, new Rect(0, 0, tempTex.width, tempTex.height),new Vector2(0.5f,.5f));

            
            image.sprite = tempSprite;
        }
    }

    void SaveClickHandle()
    {
        // Cleared before the title check, so a rejected attempt clears it too.
        PCController.isDesignBtnClick = false;

        // A customer title is required; without one the save only shows an alert.
        if (!string.IsNullOrEmpty(titleInput.text))
        {


            SetCurClientData();

            dto.name = effectInput.text;


            if(!string.IsNullOrEmpty(recorGUID))
            {
                // Both dto and ShareMethods.currentProgramData are updated by the same index, so
                // their texture lists must share order and length. E.g. a pick matching texture 1
                // sets the flag true at 1 and false everywhere else in both lists.
                for (int i = 0; i < dto.solutionTextures.Count; i++)
                {
                    if (dto.solutionTextures[i].gUID == recorGUID)
                    {
                        dto.solutionTextures[i].isMainPhoto = true;
                        ShareMethods.currentProgramData.solutionTextures[i].isMainPhoto = true;
                    }
                    else
                    {
                        dto.solutionTextures[i].isMainPhoto = false;
                        ShareMethods.currentProgramData.solutionTextures[i].isMainPhoto = false;
                    }
                }
            }
           
            // The loading panel opens before the save call. The name is also copied into the
            // shared program data and PCController.effectName.
            LoadingPanel.loadingPanel.openLoading();
            ShareMethods.currentProgramData.name = dto.name;
            PCController.effectName = dto.name;

            PCController.pcController.saveHouseLayoutSolution(dto, clientData);

        }
        else
        {
            PCController.pcController.showAlertMessage("请输入客户称谓", 3f);
            return;
        }


    }
    /// <summary>
    /// 设置当前客户信息
    /// </summary>
    void SetCurClientData()
    {
        clientData.Name = titleInput.text;
        clientData.ContactName = contactName.text;
        clientData.PhoneNumber = telephoneInput.text;
        // Category and both timestamps get defaults only when empty, so an existing customer keeps
        // its own values.
        if (string.IsNullOrEmpty(clientData.Category))
        {
            clientData.Category = "潜在客户";
        }
        if (string.IsNullOrEmpty(clientData.CreatedOn))
        {
            clientData.CreatedOn = System.DateTime.Now.ToString("yyyy-MM-dd HH:mm:ss");
        }
        if (string.IsNullOrEmpty(clientData.UpdatedOn))
        {
            clientData.UpdatedOn = System.DateTime.Now.ToString("yyyy-MM-dd HH:mm:ss");
        }
        //添加额外

        clientData.HouseType = houseBuild.captionText.text;
        // The address and region come from the village field and the dropdown captions, that is,
        // the shown names.
        clientData.HouseAddress = villageName.text;
        clientData.ReminderTime = ZFTools.GetNowTime();
        clientData.ReminderContent = string.Empty;
        clientData.Provience = province.captionText.text;
        clientData.City = city.captionText.text;
        clientData.Country = country.captionText.text;
        clientData.ContactName = contactName.text;

        // Storing the customer again lets the next Open restore these values.
        saveCurClientDataJson();
    }

    public override void Close()
    {
        base.Close();
        // Clearing the pick keeps a reopened panel from saving a thumbnail chosen earlier.
        recorGUID = string.Empty;


    }


    /// <summary>
    /// 主题图片
    /// </summary>
    
    public class MainImageNode
    {
        public GameObject item;
        public string guid;
        public Image image;

        public GameObject mask;
    }
    /// <summary>
    /// CreateImage grows this pool and never shrinks it; nodes beyond the current texture count
    /// stay hidden.
    /// </summary>
    List<MainImageNode> _imagePool;

    bool CreateImage(int count)
    {
        // Without a prefab nothing is built, and false tells Open to skip the thumbnails.
        if (imagePrefab == null)
        {
            return false;
        }
        //图片资源池
        if (_imagePool == null)
        {
            _imagePool = new List<MainImageNode>();
        }
        // Only missing nodes are made: a pool of 5 with a count of 7 creates nodes 5 and 6, while
        // a count of 3 creates none.
        for (int i = _imagePool.Count; i < count; i++)
        {
            GameObject go = GameObject.Instantiate<GameObject>(imagePrefab);
            go.name = i.ToString();
            go.transform.localEulerAngles = Vector3.zero;
            go.transform.localScale = Vector3.one;
            // Passing false keeps the prefab's local layout instead of its world position.
            go.transform.SetParent(imageParent, false);

            MainImageNode node = new MainImageNode();
            node.item = go;
            node.image = go.GetComponent<Image>();
            // The child named Image serves as the main-photo mask.
            node.mask = go.transform.Find("Image").transform.gameObject;
            _imagePool.Add(node);

        }
        // All nodes start hidden, and Open activates only as many as there are textures.
        for (int i = 0; i < _imagePool.Count; ++i)
        {
            _imagePool[i].item.SetActive(false);
        }
        return true;
    }

    void RefreshProvinceAndCity()
    {
        // ddic maps each province name to its cities, and each city to its list of county names.
        var ddic = RoomStyleAndType.Instance.proviceDic;
        // The province list is filled once and the city list again only for another province, as
        // clearing a list resets its pick.
        if (province.options.Count == 0)
        {
            province.ClearOptions();
            List<string> proviceList = new List<string>();
            foreach (var item in ddic.Keys)
            {
                proviceList.Add(item);
            }
            province.AddOptions(proviceList);
        }

        #region 市
        // The city list is also rebuilt when the shown city is not listed under the current
        // province, which happens after a province change.
        if (city.options.Count == 0 || !ddic[province.captionText.text].ContainsKey(city.captionText.text))
        {
            city.ClearOptions();
            List<string> cityList = new List<string>();
            foreach (var item in ddic[province.captionText.text])
            {
                cityList.Add(item.Key);
            }
            city.AddOptions(cityList);
        }
        #endregion

        #region 地区
        // The county list is rebuilt every time from the current province and city captions.
        var babyList = ddic[province.captionText.text][city.captionText.text];
        country.ClearOptions();
        country.AddOptions(babyList);
        #endregion
    }
}
