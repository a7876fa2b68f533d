/*
 * Drives a left-side catalogue panel. It builds up to three levels of menu buttons from
 * client-menu JSON, read from a local file or fetched from the server, and shows a paged grid of
 * product or favourite-group slots for the chosen menu, a search, the personal list or favourites.
 * Each mode first requests pages 1 and 2, and the response callbacks create or refill ten slots
 * per page, named by a running counter. Scrolling works out the visible page, adds empty slots for
 * the next one and loads or frees textures. Update spots unfilled slots and requests their page,
 * with reloadpage marking which slots to refill.
 */
using UnityEngine;
using UnityEngine.UI;
using LitJson;
using System;
using System.Collections;
using System.Collections.Generic;
using System.IO;
using System.Text;

/// <summary>
/// Menu state lives in curLeftMenuLevel1..3 and currentLeftMenu, paging state in CurrentPage,
/// pageIndex, pageCount and namecount. Product requests go through PCController.pcController and
/// come back in ProductCallBack, SearchCallback or FavrioutZuHeCallBack, which all end by clearing
/// reloadpage and closing the loading panel.
/// </summary>
public class LeftMenuManger : UIBase
{
    /// <summary>
    /// Button containers per menu level: index 0 holds level-1 buttons, 1 level-2 and 2 level-3.
    /// The level click handlers empty every container from index data.Level + 1 onward before
    /// adding new buttons.
    /// </summary>
    public GameObject[] contentArr;
    /// <summary>
    /// Button prefabs that match contentArr by index. btnType[0] is also cloned for the placeholder
    /// pool in CreateButtonPool and for every level-1 button.
    /// </summary>
    public GameObject[] btnType;
    private LeftMenuCtor[] buttonArray;

    /// <summary>
    /// Selected level-1 item. Clicking it again sets this back to null, which collapses its
    /// submenus or hides its products.
    /// </summary>
    private LeftMenuCtor curLeftMenuLevel1;
    private LeftMenuCtor curLeftMenuLevel2;
    private LeftMenuCtor curLeftMenuLevel3;

    public GameObject twoOrThreePanel;
    public GameObject threePanel;
    public GameObject showItem;

    private LeftMenuCtor curLeft22;
    /// <summary>
    /// Menu whose ID is sent with product and filter requests, and whose Filters FilterView reads
    /// to build the filter panel.
    /// </summary>
    private LeftMenuCtor currentLeftMenu;
    /// <summary>
    /// Parent of the chips created by CreateFiltButon, one chip per active filter value.
    /// </summary>
    public Transform showFilteTextParent;
    /// <summary>
    /// Holds the product slots. Each slot is named by namecount, so page p occupies slots
    /// (p-1)*10+1 to p*10; for example, page 3 is slots 21 to 30.
    /// </summary>
    public Transform ProductParent;
    public ScrollRect ScrollRect;
    /// <summary>
    /// Handed to each slot's Tip MouseEnterOrExit as the object it shows.
    /// </summary>
    public GameObject BiggerShow;

    /// <summary>
    /// Set while a jump to a page without slots is pending. Offset clears it once enough slots
    /// exist, and ProductCallBack leaves sprites null while it is set.
    /// </summary>
    private bool isGoto;
    public GameObject productPerfab;
    /// <summary>
    /// Scrolled content. Page p sits at local y = 770 * (p - 1), so page 3 is at 1540, and Offset
    /// turns y back into a page number.
    /// </summary>
    public Transform parent;
    public Button showBtn;
    public Button filtBtn;
    public Button FilterBackBtn;
    public Button favrioutProBtn;
    public Button favrioutGroBtn;
    public Button nextBtn;
    public Button preBtn;
    public Button gotoBtn;
    public Text pageText;
    public GameObject pagePanel;
    public GameObject gotoPanel;
    public InputField gotoInput;
    public Button sureGotoBtn;
    public Text text;

    public Text RecordText;


    public GameObject filterPanel;
    public Button sureBtn;
    public Button resetBtn;
    /// <summary>
    /// Menu the filter was last applied to by FilterSearch. While it equals currentLeftMenu, the
    /// filter values survive clicks on that menu and the filter panel restores the earlier choice;
    /// any other menu clears them.
    /// </summary>
    private LeftMenuCtor tempMenuCtor;
    public Button backBtn;

    /// <summary>
    /// Last list passed to displayResultData. ReadSuccess compares the file against it, and
    /// change2D3DViewReloadMenu rebuilds level 1 from it.
    /// </summary>
    private List<ClientMeunData> myClientMenuData;
    /// <summary>
    /// Mode flags that PageIndexChange reads to repeat the right request for later pages: personal
    /// mini products, favourites, and favourite groups instead of favourite products. OnClickLevel1
    /// resets all three.
    /// </summary>
    private bool isClickPersonal = false;
    private bool isClickFavriout = false;
    private bool isFavrioutZuhe = false;
    public InputField searchInput;
    public Button searchBtn;
    /// <summary>
    /// Maps each LeftSingleBase child's concrete type to its instance. Init fills it and
    /// OpenSinglePanel reads it.
    /// </summary>
    private Dictionary<Type, LeftSingleBase> dict = new Dictionary<Type, LeftSingleBase>();
    private LeftSingleBase[] singleBase;

    public Button proBtn;
    public Button combinBtn;

    // 收藏夹选项面板
    public GameObject favrioutGamePanel;

    // 收藏套装Parent
    public Transform favrioutParent;
    public GameObject filtTitleText;
    public GameObject filterContentPanel;
    public GameObject filtButton;
    public Transform filtParent;

    /// <summary>
    /// Setting the total also sets the button states from currentPage. One page or none disables
    /// all three buttons. Page 1 of several enables next and goto. A middle page enables both
    /// arrows. The last page enables previous and goto. For example, currentPage 1 with a total of
    /// 3 turns previous off and next and goto on.
    /// </summary>
    public int PageCount
    {
        get { return pageCount; }
        private set
        {
            pageCount = value;
            if(value <=1)
            {
                value = 1;
                preBtn.interactable = false;
                nextBtn.interactable = false;
                gotoBtn.interactable = false;
            }
            else if(currentPage == 1 && currentPage < value)
            {
                preBtn.interactable = false;
                nextBtn.interactable = true;
                gotoBtn.interactable = true;
            }
            else if(currentPage >1 && currentPage < value)
            {
                preBtn.interactable = true;
                nextBtn.interactable = true;
            }
            else if(currentPage == value)
            {
                preBtn.interactable = true;
                nextBtn.interactable = false;
                gotoBtn.interactable = true;
            }

            // For a total of 1 or less the label shows 1 as the total, because value was
            // reassigned after pageCount stored the raw number; for example, 0 is kept but shows
            // as 1/1.
            pageText.text = string.Format("{0}/{1}页", currentPage, value);
        }
    }

    /// <summary>
    /// Lowercase property that wraps the CurrentPage field. It clamps to 1..PageCount, so a
    /// PageCount of 0 still yields 1, and then updates the arrow buttons. Offset reads the field
    /// directly in places.
    /// </summary>
    public int currentPage
    {
        get { return CurrentPage; }
        private set
        {
            if (value >= PageCount)
            {
                value = PageCount;
            }
            if (value <= 1)
            {
                value = 1;
            }
            JumpPageBtnState(value > 1, value < PageCount);
            CurrentPage = value;
        }
    }

    /// <summary>
    /// Highest page for which slots exist or have been requested. Values at or above PageCount
    /// become PageCount, and then anything 1 or below becomes 2, so 1 is stored as 2. Callers set 2
    /// before loading pages 1 and 2 together.
    /// </summary>
    public int PageIndex
    {
        get { return pageIndex; }
        private set
        {
            if (value >= PageCount)
            {
                value = PageCount;
            }
            if (value <= 1)
            {
                value = 2;
            }
            pageIndex = value;
        }
    }
    /// <summary>
    /// Fills the level-1 container with count blank btnType[0] clones, with mask and Text hidden,
    /// so the column is not empty while the menu loads. displayResultData destroys them along with
    /// everything else in the containers.
    /// </summary>
    private void CreateButtonPool(int count)
    {
        for(int i =0; i < count; i++)
        {
            GameObject clone = Instantiate<GameObject>(btnType[0]);
            clone.transform.SetParent(contentArr[0].transform);
            clone.transform.localEulerAngles = Vector3.zero;
            clone.transform.localScale = Vector3.one;
            clone.name = i.ToString();

            clone.transform.Find("mask").gameObject.SetActive(false);
            clone.transform.Find("Text").gameObject.SetActive(false);
            clone.SetActive(true);
        }
    }
    /// <summary>
    /// Writes only the label and leaves the buttons and stored page unchanged. Offset uses it, and
    /// so do the callback failure paths after stepping PageIndex back.
    /// </summary>
    private void SetPageIndex(int index)
    {
        pageText.text = string.Format("{0}/{1}页", index, PageCount);
    }
    /// <summary>
    /// Backing field of currentPage. It starts at 1, and DestroyExitPrefab resets it through the
    /// property.
    /// </summary>
    private int CurrentPage = 1;
    private int pageIndex = 1;
    /// <summary>
    /// Name for the next slot created. Each created slot takes the value and increments it, and
    /// DestroyExitPrefab resets it to 1 so a fresh grid starts at slot "1".
    /// </summary>
    private int namecount = 1;
    private int pageCount;
    private bool goToState;
    /// <summary>
    /// Zero-based page (page minus one) whose existing slots the next response refills; 0 means
    /// responses create new slots. UpdatePage starts no new reload while it is non-zero, and every
    /// callback resets it to 0.
    /// </summary>
    private int reloadpage = 0;
    /// <summary>
    /// Only the arrows are set here; gotoBtn is left to the PageCount setter.
    /// </summary>
    private void JumpPageBtnState(bool left, bool right)
    {
        preBtn.interactable = left;
        nextBtn.interactable = right;

    }

    /// <summary>
    /// Write-only switch that shows or hides both favourite sub-buttons together.
    /// </summary>
    private bool FavrioutBtnChildState
    {
        set
        {
            favrioutGroBtn.gameObject.SetActive(value);
            favrioutProBtn.gameObject.SetActive(value);
        }
    }
   /// <summary>
   /// Rereads the local menu file and redraws only when its Result serialises to different JSON
   /// than the list already shown. Nothing happens before a first menu has been displayed, because
   /// myClientMenuData is still null then.
   /// </summary>
   public void ReadSuccess()
    {
        string jsonData = ReadMenuToLocal(PCController.clientMenuPath);
        GetClientMeunMateResponseData data = JsonMapper.ToObject<GetClientMeunMateResponseData>(jsonData);
        if (data.Result != null)
        {
          
            string new1 = LitJson.JsonMapper.ToJson(data.Result);
            if (myClientMenuData == null)
            { return; }
            string old = LitJson.JsonMapper.ToJson(myClientMenuData);
            if (new1.Equals(old)) { return; }
            displayResultData(data.Result, ShareMethods.is3D);
        }
    }

    /// <summary>
    /// A change toggles gotoPanel, and setting the current value again does nothing.
    /// </summary>
    public bool GoToState
    {
        get { return goToState; }
        private set
        {
            if (value == goToState) return;
            gotoPanel.SetActive(value);
            goToState = value;
        }
    }

    /// <summary>
    /// Whenever the panel is disabled, all slots are destroyed and the grid, page bar and filter
    /// panel are hidden.
    /// </summary>
    private void OnDisable()
    {
        DestroyExitPrefab();
        showItem.SetActive(false);
        pagePanel.SetActive(false);
        filterPanel.SetActive(false);
    }

    /// <summary>
    /// The placeholder pool is created first so that displayResultData clears it. The local menu
    /// file takes priority; the server is asked only when the file is missing or empty and a
    /// PCController instance exists.
    /// </summary>
    public override void Init()
    {
        CreateButtonPool(5);

        // Tints the grandparent of the level-2 container light grey (245/255 per channel), the
        // same colour given to level-2 buttons.
        contentArr[1].transform.parent.parent.GetComponent<Image>().color = new Color(245f / 255f, 245f / 255f, 245/255f);

        // 优先从本地读取一级菜单树
        if (!string.IsNullOrEmpty(ReadMenuToLocal(PCController.clientMenuPath)))
        {
            GetClientMeunMateResponseData data = JsonMapper.ToObject<GetClientMeunMateResponseData>(ReadMenuToLocal(PCController.clientMenuPath));
            displayResultData(data.Result, ShareMethods.is3D);
        }
        else if (PCController.pcController != null)
        {
           
            PCController.pcController.personGetClientMenuMataData(ZFTools.GetCustomerID(), Callback);
        }

        // Includes inactive children. dict.Add throws if two children share a concrete type, so
        // each LeftSingleBase type must occur once.
        singleBase = transform.GetComponentsInChildren<LeftSingleBase>(true);

        for (int i = 0; i < singleBase.Length; i++)
        {
            dict.Add(singleBase[i].GetType(), singleBase[i]);
            singleBase[i].Init();
        }

        // The show button leaves the filter view: it clears the no-data text, hides the grid,
        // drops all slots and clears the filter values.
        showBtn.onClick.AddListener(() =>
        {
            RecorMsg(1);
            HideProdcutView();
            DestroyExitPrefab();
            ClearFilter();
        });
        filtBtn.onClick.AddListener(FilterView);
        FilterBackBtn.onClick.AddListener(() =>
        {
            filterPanel.SetActive(false);
            showItem.SetActive(true);
            pagePanel.SetActive(true);
        });

        // The arrows move one page and scroll to 770 * (page - 1). The currentPage setter clamps
        // the page, so the arrows cannot leave 1..PageCount.
        nextBtn.onClick.AddListener(() =>
        {
            currentPage++;
            parent.localPosition = new Vector3(parent.localPosition.x, (770) * (currentPage - 1), parent.localPosition.z);
        });

        preBtn.onClick.AddListener(() =>
        {
            currentPage--;
            parent.localPosition = new Vector3(parent.localPosition.x, (770) * (currentPage - 1), parent.localPosition.z);
        });

        gotoBtn.onClick.AddListener(() =>
        {
            GoToState = !GoToState;
        });

        // Favourite products. Pages 1 and 2 are requested with no menu ID and only the customer's
        // favourites, and each response appends up to ten slots through ProductCallBack.
        favrioutProBtn.onClick.AddListener(() =>
        {
            isFavrioutZuhe = false;
            DestroyExitPrefab();
            PageIndex = 2;
            ZFTools.OpenLoadingPanel("正在加载");
            GetProductsRequestData data = GetData(null, string.Empty, 1, true);
            PCController.pcController.personGetProducts(data, ProductCallBack);

            GetProductsRequestData data1 = GetData(null, string.Empty, 2, true);
            PCController.pcController.personGetProducts(data1, ProductCallBack);
        });

        // Favourite groups use the same two-page start, answered by FavrioutZuHeCallBack.
        // isFavrioutZuhe makes later page loads and Offset's image downloads follow the group
        // path.
        favrioutGroBtn.onClick.AddListener(() =>
        {
            isFavrioutZuhe = true;
            DestroyExitPrefab();
            PageIndex = 2;
            ZFTools.OpenLoadingPanel("正在加载");

            PCController.pcController.personFavriouAllGroups(1, FavrioutZuHeCallBack);

            PCController.pcController.personFavriouAllGroups(2, FavrioutZuHeCallBack);
        });

        // An entry that does not parse becomes 0 and is rejected with an alert. A page that
        // already has slots (index <= PageIndex) is scrolled to at once. Otherwise empty slots are
        // added for each missing page and isGoto lets Offset finish the jump. For example, with
        // PageIndex 2 and input 5 the loop runs for 2, 3 and 4, raising PageIndex to 5 and adding
        // 30 slots that UpdatePage later fills.
        sureGotoBtn.onClick.AddListener(() =>
        {
            GoToState = false;
            int index;
            int.TryParse(gotoInput.text, out index);
            if (index >= 1 && index <= PageCount)
            {
                if (index <= PageIndex)
                {
                    currentPage = index;
                    parent.localPosition = new Vector3(parent.localPosition.x, (770) * (currentPage - 1), parent.localPosition.z);
                }
                else
                {
                    if (LoadingPanel.loadingPanel != null)
                    {
                        LoadingPanel.loadingPanel.openLoading("正在加载，请稍候...");
                    }
                    isGoto = true;
                    for (int i = PageIndex; i < index; i++)
                    {
                        PageIndex++;
                        for (int j = 0; j < 10; j++)
                        {
                            GameObject clone = Instantiate<GameObject>(productPerfab, ProductParent);
                            clone.name = namecount.ToString();
                            namecount++;
                            clone.transform.localEulerAngles = Vector3.zero;
                            clone.transform.localScale = Vector3.one;
                        }
                    }
                }
            }
            else
            {
                PCController.pcController.showAlertMessage("请输入正确页码", 3);
            }

        });

        resetBtn.onClick.AddListener(ResetFilter);
        sureBtn.onClick.AddListener(FilterSearch);

        twoOrThreePanel.SetActive(false);
        filterPanel.SetActive(false);
        // PageIndex = 1 is stored as 2 by the setter, which matches the two pages SearchInputEnd
        // requests.
        searchBtn.onClick.AddListener(() =>
        {
            PageIndex = 1;
            SearchInputEnd(searchInput.text);
        });

        backBtn.onClick.AddListener(() =>
        {
            backBtnAction();
        });
        gotoPanel.SetActive(false);
        RecordText.text = string.Empty;
        // Every scroll change runs Offset, which tracks the page, creates slots as needed and
        // loads or frees textures.
        ScrollRect.onValueChanged.AddListener(Offset);
    }

    /// <summary>
    /// Works out the visible page from the content's y, appends slots when the last page with slots
    /// is reached, and keeps textures only near the current page.
    /// </summary>
    private void Offset(Vector2 offset)
    {
        // Convert.ToInt32 rounds to the nearest integer, so y = 1200 gives 1.56, then 2, then page
        // 3.
        currentPage = Convert.ToInt32(parent.localPosition.y / 770) + 1;
        // When the slot count modulo 10 is below 8, any y past the page's own offset moves on to
        // the next page unless it is the last. For example, y = 1600 rounds to page 3, and 1600 >
        // 1540, so the page becomes 4.
        if (ProductParent.childCount % 10 < 8)
        {
            if (parent.localPosition.y > (770) * (currentPage - 1))
            {
                if (currentPage != pageCount)
                    currentPage = currentPage + 1;
            }
        }
       

        SetPageIndex(currentPage);
        // Reaching the highest page that has slots, while more pages exist, appends ten empty
        // slots for the next page. UpdatePage then finds them unfilled and requests that page.
        if (currentPage == PageIndex && PageIndex < PageCount)
        {
            PageIndex++;
            for (int j = 0; j < 10; j++)
            {
                GameObject clone = Instantiate<GameObject>(productPerfab, ProductParent);
                clone.name = namecount.ToString();
                namecount++;
                clone.transform.localEulerAngles = Vector3.zero;
                clone.transform.localScale = Vector3.one;
            }
        }
        // Frees texture and sprite for slots 1..(p-2)*10, that is every page more than one behind
        // page p, except sprites named "4". Pages p+2..PageIndex-1 are freed below, and the last
        // loop downloads null sprites on pages p-1 and p. For example, p = 5 with PageIndex 9
        // frees slots 1-30 and 61-80 and reloads 31-50. Page p+1 and page PageIndex are neither
        // freed nor reloaded here.
        if (currentPage - 2 > 0)
        {
            for (int i = 1; i <= (currentPage - 2) * 10; i++)
            {
                if (ProductParent.Find(i.ToString()) != null && ProductParent.Find(i.ToString()).transform.Find("Image").GetComponent<Image>().sprite != null)
                {
                    if (ProductParent.Find(i.ToString()).transform.Find("Image").GetComponent<Image>().sprite.name!="4")
                    {
                        Destroy(ProductParent.Find(i.ToString()).transform.Find("Image").GetComponent<Image>().sprite.texture);
                        ProductParent.Find(i.ToString()).transform.Find("Image").GetComponent<Image>().sprite = null;
                    }
                    
                }
            }
        }
        if (CurrentPage+1 < PageIndex)
        {
            for (int i = (CurrentPage + 1) * 10 + 1; i <= (PageIndex - 1) * 10; i++)
            {
                if (ProductParent.Find(i.ToString()) != null && ProductParent.Find(i.ToString()).transform.Find("Image").GetComponent<Image>().sprite != null)
                {
                    if (ProductParent.Find(i.ToString()).transform.Find("Image").GetComponent<Image>().sprite.name != "4")
                    {
                        Destroy(ProductParent.Find(i.ToString()).transform.Find("Image").GetComponent<Image>().sprite.texture);
                        ProductParent.Find(i.ToString()).transform.Find("Image").GetComponent<Image>().sprite = null;
                    }
                }
            }
        }
         
        // The i > 0 check covers page 1, where the range starts at -9. Group slots keep their
        // image URL as the name of recordID child 0. Product slots keep the ID in child 0 and the
        // URL in child 1, so the order of the prefab's recordID children must stay as it is.
        for (int i = (CurrentPage-2)*10+1; i <= CurrentPage * 10; i++)
        {
            if(i>0&& ProductParent.Find(i.ToString()) != null&& ProductParent.Find(i.ToString()).transform.Find("Image").GetComponent<Image>().sprite==null)
            {
                if (isFavrioutZuhe)
                {
                    StartCoroutine(DownLoadButtonUrl(ProductParent.Find(i.ToString()).Find("recordID").GetChild(0).name, ProductParent.Find(i.ToString()).transform.Find("Image").GetComponent<Image>()));
                }
                else
                {
                    DownLoadUIManger.Instance.DownLoadTexture(ProductParent.Find(i.ToString()).Find("recordID").GetChild(1).name,ProductParent.Find(i.ToString()).transform.Find("Image").GetComponent<Image>(), ProductParent.Find(i.ToString()).Find("recordID").GetChild(0).name);
                }
               
            }
        }
        // Finishes a goto: once the slots up to the target page exist, it jumps there and clears
        // the flag.
        if (isGoto)
        {
            int index;
            int.TryParse(gotoInput.text, out index);
            currentPage = index;
            // The input is parsed again on each scroll. The jump happens once slots for every
            // earlier page exist; for example, going to page 5 needs 40 slots.
            if (ProductParent.childCount >= ((index-1)*10))
            {
                parent.localPosition = new Vector3(parent.localPosition.x, (770) * (currentPage - 1), parent.localPosition.z);
                isGoto = false;
            }
        }
    }

    /// <summary>
    /// Polls every frame while the grid is visible, so pages whose slots were created empty get
    /// requested.
    /// </summary>
    public override void Update()
    {
        if (showItem.activeSelf)
        {
            UpdatePage();
        }

    }

    /// <summary>
    /// Looks at the first slot of the current page, then the previous page, then the next page. A
    /// slot whose recordID child 0 is still named "ID" has not been filled by a callback. The first
    /// such page sets reloadpage to that page minus one and is requested, and the reloadpage == 0
    /// checks hold back further requests until the callback clears it. For example, on page 3 it
    /// checks slots 21, 11 and 31.
    /// </summary>
    private void UpdatePage()
    {
        if(ProductParent.Find(((currentPage-1) * 10 + 1).ToString()) != null&& reloadpage == 0)
        {
            if (ProductParent.Find(((currentPage - 1) * 10 + 1).ToString()).transform.Find("recordID").GetChild(0).name == "ID")
            {
                reloadpage = currentPage-1;
                PageIndexChange(currentPage);
            }
        }
        if (ProductParent.Find(((currentPage-2)*10 + 1).ToString()) != null&& reloadpage == 0)
        {
            if (ProductParent.Find(((currentPage - 2) * 10 + 1).ToString()).transform.Find("recordID").GetChild(0).name == "ID")
            {
                reloadpage = currentPage-2;
                PageIndexChange(currentPage-1);
               
            }
        }
        if (ProductParent.Find((currentPage*10 + 1).ToString()) != null && reloadpage == 0)
        {
            if (ProductParent.Find((currentPage * 10 + 1).ToString()).transform.Find("recordID").GetChild(0).name == "ID")
            {
                reloadpage = currentPage;
                PageIndexChange(currentPage+1);

            }
        }
    }

    /// <summary>
    /// Returns the whole file as UTF-8, or an empty string when the file does not exist; Init takes
    /// the empty string as a cue to ask the server.
    /// </summary>
    private string ReadMenuToLocal(string path)
    {
        if (File.Exists(path))
        {
            return File.ReadAllText(path, Encoding.UTF8);
        }

        return string.Empty;
    }

    private void OnSelectInput(GameObject go)
    {
        searchInput.placeholder.GetComponent<Text>().text = string.Empty;
        
    }

    /// <summary>
    /// Sets the static exit flag first, then asks the user interface to leave 3D.
    /// </summary>
    private void backBtnAction()
    {
        PCController.backExitDesign = true;
        CUserInterface.userInterface.fnClickHomepageLeave3D();
    }

    /// <summary>
    /// Deletes the PC temporary file if it exists and closes the loading panel if it is showing.
    /// </summary>
    public void LoadScene()
    {
        FileInfo file = new FileInfo(PCController.pcController.pcTemporaryPath);
        if (file.Exists)
        {
            file.Delete();
        }
        if (LoadingPanel.loadingPanel != null)
        {
            if (LoadingPanel.loadingPanel.gameObject.activeSelf)
            {
                LoadingPanel.loadingPanel.closeLoading();
            }
        }
    }

    /// <summary>
    /// Closes every LeftSingleBase child found in Init.
    /// </summary>
    private void CloseAllSinglePanel()
    {
        for (int i = 0; i < singleBase.Length; i++)
        {
            singleBase[i].Close();
        }
    }

    /// <summary>
    /// 打开自定义版块
    /// </summary>
    public T OpenSinglePanel<T>() where T : LeftSingleBase
    {
        // Only looks up the instance registered in Init, and callers open it themselves, as
        // OnClickLevel1 does. A type not among the children throws KeyNotFoundException.
        return dict[typeof(T)] as T;
    }

    /// <summary>
    /// Repeats the request behind the current view for another page. The choice is made in this
    /// order: personal list, active filters, visible search box, favourite groups, and then plain
    /// menu or favourite products. Filter choices of "全部" are turned into empty values before
    /// sending, as in FilterSearch.
    /// </summary>
    private void PageIndexChange(int index)
    {

        if (isClickPersonal)
        {
            GetCustomerMiniProductsRequestData data = GetMiniData(index);
            PCController.pcController.personGetCustomerMiniProducts(data, ProductCallBack);
            return;
        }
        if (!filtMaterail.Equals(string.Empty) || !filtStyle.Equals(string.Empty)||filtExtra.Count>0)
        {
            filtMaterail = filtMaterail.Equals("全部") ? string.Empty : filtMaterail;
            filtStyle = filtStyle.Equals("全部") ? string.Empty : filtStyle;
            if (filtExtra.Count>0)
            {
                filtExtra = filtExtra[0].Values[0].Equals("全部") ? null : filtExtra;
            }
            GetProductsRequestData data = GetData(currentLeftMenu.data.ID, string.Empty, index,false, filtMaterail, filtStyle, filtExtra);
            PCController.pcController.personGetProducts(data, ProductCallBack);
        }
        else if (searchInput.gameObject.activeSelf)
        {
            PCController.pcController.personGetProducts(GetData(null, searchInput.text, index, isClickFavriout), SearchCallback);
        }
        else
        {
            if (isFavrioutZuhe)
            {
                PCController.pcController.personFavriouAllGroups(index, FavrioutZuHeCallBack);
            }
            else
            {
                // Favourites cover every menu, so ClientMenuID is sent as null; otherwise the
                // current menu's ID is sent.
                int? searID = 0;
                if (isClickFavriout)
                {
                    searID = null;
                }
                else
                {
                    searID = currentLeftMenu.data.ID;
                }
                PCController.pcController.personGetProducts(GetData(searID, string.Empty, index, isClickFavriout), ProductCallBack);
            }
        }
        
    }

    /// <summary>
    /// Opens with the grid, page bar, goto and filter views hidden; they appear only after a menu
    /// is clicked.
    /// </summary>
    public override void Open(string str)
    {
        base.Open(str);
        showItem.SetActive(false);
        pagePanel.SetActive(false);
        gotoPanel.SetActive(false);
        filterPanel.SetActive(false);
    }
    /// <summary>
    /// Closes whatever is open, then rebuilds level 1 from the cached list with the new 2D or 3D
    /// setting.
    /// </summary>
    public void change2D3DViewReloadMenu(bool isDisplay3D)
    {
        CloseActivityPanel();

        displayResultData(myClientMenuData, isDisplay3D);
    }
    /// <summary>
    ///  创建菜单项
    /// </summary>
    /// <param name="clientMenuData"></param>
    private void displayResultData(List<ClientMeunData> clientMenuData,bool is3D)
    {
        if (clientMenuData == null)
        {
            return;
        }

        myClientMenuData = clientMenuData;

        for (int i = 0; i < contentArr.Length; i++)
        {
            if (contentArr[i] == null) continue;

            for (int j = contentArr[i].transform.childCount - 1; j >= 0; j--)
            {
                if (contentArr[i].transform.GetChild(j) == null) continue;
                Destroy(contentArr[i].transform.GetChild(j).gameObject);
            }
        }
        GameObject btn = null;
        for (int i = 0; i < clientMenuData.Count; i++)
        {
            GameObject btnClone;
            // In 3D, items with Scope 1 or 3 are skipped; in 2D, Scope 0 or 3. So Scope 2 shows in
            // both and 3 in neither. Buttons are named by their index in the full list, so skipped
            // items leave gaps in the names.
            if (is3D&& (clientMenuData[i].Scope==1||clientMenuData[i].Scope==3))
            {
                continue;
            }else if(!is3D&&(clientMenuData[i].Scope==0|| clientMenuData[i].Scope == 3))
            {
                continue;
            }
            // Both branches clone btnType[0]; items whose TitleDisplayType is not 1 are also
            // closed through LeftMenuCtor.Close.
            if (clientMenuData[i].TitleDisplayType == 1)
            {
                btnClone = Instantiate<GameObject>(btnType[0]);
            }
            else
            {
                btnClone = Instantiate<GameObject>(btnType[0]);
                btnClone.GetComponent<LeftMenuCtor>().Close();
            }
            if (contentArr[0] == null) continue;
            btnClone.transform.SetParent(contentArr[0].transform);
            btnClone.transform.localEulerAngles = Vector3.zero;
            btnClone.transform.localScale = Vector3.one;
            btnClone.name = i.ToString();
            btnClone.SetActive(true);

            btnClone.GetComponentInChildren<Text>().text = clientMenuData[i].Title;
            // Items titled "拼花" or "拼 花" are built but hidden, and they never count as the last
            // visible button.
            if (clientMenuData[i].Title.Equals("拼花")||clientMenuData[i].Title.Equals("拼 花"))
            {
                btnClone.SetActive(false);
            }
            else
            {
                btn = btnClone;
            }
            btnClone.GetComponent<LeftMenuCtor>().data = clientMenuData[i];
            btnClone.GetComponent<LeftMenuCtor>().selectState = false;

            // Items shown as images download a normal and a selected title image into their Image
            // and Image1 children.
            if (btnClone.GetComponent<LeftMenuCtor>().data.TitleDisplayType == 1)
            {
                DownLoadUIManger.Instance.DownLoadTexture(btnClone.GetComponent<LeftMenuCtor>().data.TitleImageUrl,btnClone.transform.Find("Image").GetComponent<Image>(), string.Empty);
                DownLoadUIManger.Instance.DownLoadTexture(btnClone.GetComponent<LeftMenuCtor>().data.TitleSelectedImageUrl, btnClone.transform.Find("Image1").GetComponent<Image>(), string.Empty);
            }
            btnClone.GetComponent<Button>().onClick.AddListener(() => { OnClickLevel1(btnClone); });
        }
        // Hides the divider Line on the last visible button.
        if (btn != null&&btn.transform.Find("Line")!=null)
            btn.transform.Find("Line").gameObject.SetActive(false);
    }

    /// <summary>
    /// 当前点击的菜单
    /// </summary>
    /// <param name="item"></param>
    public void clickedMenuLevel1(GameObject item)
    {
        
        // Expands a ProcessType 1 level-1 item. Deeper containers are cleared and the level-2 and
        // level-3 selections dropped. Clicking the selected item again collapses it; otherwise its
        // SubMenus become level-2 buttons. CloseActivityPanel relies on the collapse path by
        // passing the selected item back in.
        ClientMeunData data = item.GetComponent<LeftMenuCtor>().data;
        if (data.Level + 1 < contentArr.Length)
        {
            for (int i = data.Level + 1; i < contentArr.Length; i++)
            {
                for (int j = contentArr[i].transform.childCount - 1; j >= 0; j--)
                {
                    Destroy(contentArr[i].transform.GetChild(j).gameObject);
                }
            }
        }
        curLeftMenuLevel2 = null;
        curLeftMenuLevel3 = null;
        if (curLeftMenuLevel1 != null && curLeftMenuLevel1.data.ID == data.ID)
        {
            curLeftMenuLevel1 = null;
            item.GetComponent<LeftMenuCtor>().selectState = false;
            HidePanel();
        }
        else
        {
            HidePanel();
            twoOrThreePanel.SetActive(true);
            if (curLeftMenuLevel1 != null)
            {
                curLeftMenuLevel1.selectState = false;
            }
            curLeftMenuLevel1 = item.GetComponent<LeftMenuCtor>();
            curLeftMenuLevel1.selectState = true;

            GameObject cur = null;
            for (int i = 0; i < data.SubMenus.Count; i++)
            {
                GameObject btnClone = Instantiate<GameObject>(btnType[1]);
                btnClone.transform.SetParent(contentArr[1].transform);
                btnClone.transform.localEulerAngles = Vector3.zero;
                btnClone.transform.localScale = Vector3.one;
                btnClone.name = i.ToString();
                btnClone.SetActive(true);
                btnClone.GetComponent<Image>().color = new Color(245 / 255f, 245 / 255f, 245 / 255f);
                btnClone.GetComponentInChildren<Text>().fontSize = 22;
                btnClone.GetComponentInChildren<Text>().text = data.SubMenus[i].Title;
                btnClone.GetComponent<LeftMenuCtor>().data = data.SubMenus[i];

                btnClone.GetComponent<Button>().onClick.AddListener(() => { OnClickLevel2(btnClone); });

                if (i == 0)
                {
                    cur = btnClone;
                }
            }
            // threePanel stays hidden in both branches. The first submenu is recorded as
            // curLeftMenuLevel2 only when it does not expand further (ProcessType other than 1),
            // and nothing is loaded for it here.
            if (cur.GetComponent<LeftMenuCtor>().data.ProcessType == 1)
            {
                threePanel.SetActive(false);
            }
            else
            {
                curLeftMenuLevel2 = cur.GetComponent<LeftMenuCtor>();
                threePanel.SetActive(false);
            }
        }
    }

    /// <summary>
    /// Expands a ProcessType 1 level-2 item into level-3 buttons in contentArr[2]. Clicking the
    /// level-2 item that is already current returns right after showing threePanel, so its existing
    /// children stay.
    /// </summary>
    public void clickedMenuLevel2(GameObject item)
    {
        threePanel.SetActive(true);
        ClientMeunData data = item.GetComponent<LeftMenuCtor>().data;
        if (curLeftMenuLevel2 != null && curLeftMenuLevel2.data.ID == data.ID)
        {
            return;
        }
        curLeftMenuLevel3 = null;
        if (data.Level + 1 < contentArr.Length)
        {
            for (int i = data.Level + 1; i < contentArr.Length; i++)
            {
                for (int j = contentArr[i].transform.childCount - 1; j >= 0; j--)
                {
                    Destroy(contentArr[i].transform.GetChild(j).gameObject);
                }
            }
        }
        // Moves the Level flag from the previous level-2 item to this one.
        if (curLeftMenuLevel2 != null)
        {
            curLeftMenuLevel2.Level = false;
        }
        curLeftMenuLevel2 = item.GetComponent<LeftMenuCtor>();
        curLeftMenuLevel2.Level = true;
        threePanel.SetActive(true);
        for (int i = 0; i < data.SubMenus.Count; i++)
        {
            GameObject btnClone = Instantiate<GameObject>(btnType[2]);
            btnClone.transform.SetParent(contentArr[2].transform);
            btnClone.transform.localEulerAngles = Vector3.zero;
            btnClone.transform.localScale = Vector3.one;
            btnClone.name = i.ToString();
            btnClone.SetActive(true);
            btnClone.GetComponentInChildren<Text>().fontSize = 22;
            btnClone.GetComponentInChildren<Text>().text = data.SubMenus[i].Title;
            btnClone.GetComponent<LeftMenuCtor>().data = data.SubMenus[i];
            
            
            btnClone.GetComponent<Button>().onClick.AddListener(() => { OnClickLevel3(btnClone); });
        }
    }

    #region 公共回调

    /// <summary>
    /// Server menu response. On success the whole response is saved through ZFTools.SaveLeftMenuTxt
    /// and then displayed; on failure the server's error message goes to the global tip panel and
    /// the menu is left as it is.
    /// </summary>
    private void Callback(bool state, GetClientMeunMateResponseData data)
    {
        if (data.IsOperationSuccess)
        {
            ZFTools.SaveLeftMenuTxt(LitJson.JsonMapper.ToJson(data));
            displayResultData(data.Result, ShareMethods.is3D);
        }
        else
        {
            
            AlertGlobalTipPanel.Instance.ShowTipsMessgae(data.ErrorMessage, 5);
        }
    }
    #endregion 公共回调

    /// <summary>
    /// Resets the modes and hides the search UI. A ProcessType 1 item is then expanded; any other
    /// item is a leaf. A repeat click on a leaf deselects it and hides everything. Otherwise its
    /// title can pick a special mode ("搜索", "我的", "智能", "收藏", or "拼花", which does nothing), each
    /// accepted spaced or unspaced. With none of these, pages 1 and 2 of the item's products load.
    /// </summary>
    public void OnClickLevel1(GameObject item)
    {
        RecordText.text = string.Empty;
        isClickPersonal = false;
        isClickFavriout = false;
        isFavrioutZuhe = false;
        showBtn.gameObject.SetActive(true);
        filtBtn.gameObject.SetActive(true);
        text.gameObject.SetActive(true);

        searchBtn.gameObject.SetActive(false);
        searchInput.gameObject.SetActive(false);

        if (item.GetComponent<LeftMenuCtor>().data.ProcessType == 1)
        {
            clickedMenuLevel1(item);
            favrioutGroBtn.gameObject.SetActive(false);
            favrioutProBtn.gameObject.SetActive(false);
        }
        else
        {
            currentLeftMenu = item.GetComponent<LeftMenuCtor>();


            // Switching to another item closes the single panels. Clicking the same item clears
            // curLeftMenuLevel1, so the block below is skipped and nothing loads.
            if (curLeftMenuLevel1 != null)
            {
                if (curLeftMenuLevel1 != currentLeftMenu)
                {
                    currentLeftMenu.selectState = true;
                    curLeftMenuLevel1.selectState = false;
                    curLeftMenuLevel1 = currentLeftMenu;
                    CloseAllSinglePanel();
                }
                else
                {
                   
                    currentLeftMenu.selectState = false;
                    curLeftMenuLevel1 = null;
                    HideOthers();
                    CloseAllSinglePanel();
                }
            }
            else
            {
                curLeftMenuLevel1 = currentLeftMenu;
                currentLeftMenu.selectState = true;
            }
            string title = currentLeftMenu.data.Title;
            if (curLeftMenuLevel1 != null)
            {

                filtBtn.gameObject.SetActive(true);
                showBtn.gameObject.SetActive(true);

                if (title.Equals("搜 索") || title.Equals("搜索"))
                {
                    ShowSearchPanel();
                    return;
                }

                // Personal list: requests pages 1 and 2 of the customer's mini products. The
                // filter and show buttons are hidden, and PageIndexChange sends later pages of
                // this mode through GetMiniData.
                if (title.Equals("我 的") || title.Equals("我的"))
                {
                    isClickPersonal = true;

                    favrioutGroBtn.gameObject.SetActive(false);
                    favrioutProBtn.gameObject.SetActive(false);

                    twoOrThreePanel.SetActive(true);
                    showItem.SetActive(true);
                    pagePanel.SetActive(true);
                    PageIndex = 2;
                    text.text = "我的";
                    DestroyExitPrefab();
                    filtBtn.gameObject.SetActive(false);
                    showBtn.gameObject.SetActive(false);
                    GetCustomerMiniProductsRequestData data = GetMiniData(1);
                    PCController.pcController.personGetCustomerMiniProducts(data, ProductCallBack);
                    GetCustomerMiniProductsRequestData data1 = GetMiniData(2);
                    PCController.pcController.personGetCustomerMiniProducts(data1, ProductCallBack);
                    return;
                }

                // Opens the AIRoomPanel found in Init after hiding the grid, without loading
                // products.
                if (title.Equals("智 能") || title.Equals("智能"))
                {//智能设计
                    HidePanel();
                    OpenSinglePanel<AIRoomPanel>().Open();
                    return;
                }

                // Favourites: requests pages 1 and 2 of favourite products and shows the two
                // sub-buttons for switching between favourite products and favourite groups.
                if (title.Equals("收 藏") || title.Equals("收藏"))
                {
                    DestroyExitPrefab();
                    isClickFavriout = true;
                    twoOrThreePanel.SetActive(true);
                    showItem.SetActive(true);
                    pagePanel.SetActive(true);
                    PageIndex = 2;
                    text.text = string.Empty;
                    favrioutGroBtn.gameObject.SetActive(true);
                    favrioutProBtn.gameObject.SetActive(true);
                    filtBtn.gameObject.SetActive(false);
                    showBtn.gameObject.SetActive(false);
                    

                    ZFTools.OpenLoadingPanel("正在加载");
                    GetProductsRequestData data = GetData(null, string.Empty, 1, true);
                    PCController.pcController.personGetProducts(data, ProductCallBack);

                    GetProductsRequestData data1 = GetData(null, string.Empty, 2, true);
                    PCController.pcController.personGetProducts(data1, ProductCallBack);
                    return;
                }

                if(title.Equals("拼 花") || title.Equals("拼花"))
                {
                    return;
                }

                twoOrThreePanel.SetActive(true);
                showItem.SetActive(true);
                pagePanel.SetActive(true);
                filtBtn.gameObject.SetActive(true);
                showBtn.gameObject.SetActive(true);
                DestroyExitPrefab();
                PageIndex = 2;
                text.text = item.GetComponent<LeftMenuCtor>().data.Title;

                currentLeftMenu = item.GetComponent<LeftMenuCtor>();
                // Filter values are kept only when coming back to the menu the filter was applied
                // to; any other menu starts unfiltered.
                if (tempMenuCtor == null || tempMenuCtor != currentLeftMenu)
                {
                    ClearFilter();
                }

                // With a filter, choices of "全部" become empty before pages 1 and 2 are requested.
                // Without one, pages 1 and 2 of curLeftMenuLevel1, which is now the clicked item,
                // are requested.
                if (!filtMaterail.Equals(string.Empty) || !filtStyle.Equals(string.Empty) || filtExtra.Count>0)
                {

                    filtMaterail = filtMaterail.Equals("全部") ? string.Empty : filtMaterail;
                    filtStyle = filtStyle.Equals("全部") ? string.Empty : filtStyle;
                    if(filtExtra.Count > 0)
                    {
                        filtExtra = filtExtra[0].Values[0].Equals("全部") ? null : filtExtra;
                    }
                    
                    GetProductsRequestData data = GetData(currentLeftMenu.data.ID, string.Empty, 1, false, filtMaterail, filtStyle, filtExtra);
                    PCController.pcController.personGetProducts(data, ProductCallBack);

                    GetProductsRequestData data1 = GetData(currentLeftMenu.data.ID, string.Empty, 2, false, filtMaterail, filtStyle, filtExtra);
                    PCController.pcController.personGetProducts(data1, ProductCallBack);
                }
                else
                {
                    PCController.pcController.personGetProducts(GetData(curLeftMenuLevel1.data.ID, string.Empty, 1), ProductCallBack);

                    PCController.pcController.personGetProducts(GetData(curLeftMenuLevel1.data.ID, string.Empty, 2), ProductCallBack);
                }

                CloseAllSinglePanel();
            }
        }
    }

    public void OnClickLevel2(GameObject item)
    {
        // ProcessType 1 expands into level 3. Any other item becomes current, its Level flag
        // replaces the previous one, threePanel closes, and pages 1 and 2 of its products load,
        // filtered only when tempMenuCtor is this item.
        LeftMenuCtor cur = item.GetComponent<LeftMenuCtor>();

        if (item.GetComponent<LeftMenuCtor>().data.ProcessType == 1) //跳转到数据菜单
        {
            clickedMenuLevel2(item);
            curLeft22 = null;
        }
        else
        {
            filtBtn.gameObject.SetActive(true);
            showBtn.gameObject.SetActive(true);
            DestroyExitPrefab();
            PageIndex = 2;
            if (curLeftMenuLevel2 != null)
            {
                curLeftMenuLevel2.Level = false;
                cur.Level = true;
                curLeftMenuLevel2 = cur;
            }
            else
            {
                curLeftMenuLevel2 = cur;
                cur.Level = true;
                
            }
            threePanel.SetActive(false);
            currentLeftMenu = item.GetComponent<LeftMenuCtor>();

            if (tempMenuCtor == null || tempMenuCtor != currentLeftMenu)
            {
                ClearFilter();
            }

            if (!filtMaterail.Equals(string.Empty) || !filtStyle.Equals(string.Empty) || filtExtra.Count > 0)
            {
                filtMaterail = filtMaterail.Equals("全部") ? string.Empty : filtMaterail;
                filtStyle = filtStyle.Equals("全部") ? string.Empty : filtStyle;
                if (filtExtra.Count > 0)
                {
                    filtExtra = filtExtra[0].Values[0].Equals("全部") ? null : filtExtra;
                }
                if (LoadingPanel.loadingPanel != null)
                {
                    LoadingPanel.loadingPanel.openLoading("正在加载，请稍候...");
                }
                GetProductsRequestData data = GetData(currentLeftMenu.data.ID, string.Empty, 1, false, filtMaterail, filtStyle, filtExtra);
                PCController.pcController.personGetProducts(data, ProductCallBack);

                GetProductsRequestData data1 = GetData(currentLeftMenu.data.ID, string.Empty, 2, false, filtMaterail, filtStyle, filtExtra);
                PCController.pcController.personGetProducts(data1, ProductCallBack);
            }
            else
            {
                if (LoadingPanel.loadingPanel != null)
                {
                    LoadingPanel.loadingPanel.openLoading("正在加载，请稍候...");
                }
                PCController.pcController.personGetProducts(GetData(cur.data.ID, string.Empty, 1), ProductCallBack);

                PCController.pcController.personGetProducts(GetData(cur.data.ID, string.Empty, 2), ProductCallBack);
            }
            text.text = item.GetComponent<LeftMenuCtor>().data.Title;
        }
    }

    /// <summary>
    /// Level-3 leaf: loads the same way as a level-2 leaf but leaves the level selection flags as
    /// they are.
    /// </summary>
    public void OnClickLevel3(GameObject item)
    {
        DestroyExitPrefab();
        PageIndex = 2;
        filtBtn.gameObject.SetActive(true);
        showBtn.gameObject.SetActive(true);

        currentLeftMenu = item.GetComponent<LeftMenuCtor>();
        if (tempMenuCtor == null || tempMenuCtor != currentLeftMenu)
        {

            ClearFilter();
        }

        if (!filtMaterail.Equals(string.Empty) || !filtStyle.Equals(string.Empty) || filtExtra.Count > 0)
        {
            filtMaterail = filtMaterail.Equals("全部") ? string.Empty : filtMaterail;
            filtStyle = filtStyle.Equals("全部") ? string.Empty : filtStyle;
            if (filtExtra.Count > 0)
            {
                filtExtra = filtExtra[0].Values[0].Equals("全部") ? null : filtExtra;
            }
            if (LoadingPanel.loadingPanel != null)
            {
                LoadingPanel.loadingPanel.openLoading("正在加载，请稍候...");
            }
            GetProductsRequestData data = GetData(currentLeftMenu.data.ID, string.Empty, 1, false, filtMaterail, filtStyle, filtExtra);
            PCController.pcController.personGetProducts(data, ProductCallBack);

            GetProductsRequestData data1 = GetData(currentLeftMenu.data.ID, string.Empty, 2, false, filtMaterail, filtStyle, filtExtra);
            PCController.pcController.personGetProducts(data1, ProductCallBack);
        }
        else
        {
            if (LoadingPanel.loadingPanel != null)
            {
                LoadingPanel.loadingPanel.openLoading("正在加载，请稍候...");
            }
            PCController.pcController.personGetProducts(GetData(item.GetComponent<LeftMenuCtor>().data.ID, string.Empty, 1), ProductCallBack);

            PCController.pcController.personGetProducts(GetData(item.GetComponent<LeftMenuCtor>().data.ID, string.Empty, 2), ProductCallBack);
        }
        text.text = item.GetComponent<LeftMenuCtor>().data.Title;
    }


    /// <summary>
    /// 搜索面板打开
    /// </summary>
    private void ShowSearchPanel()
    {
        // Shows the grid area with the search box and hides the title, filter and show buttons.
        // pagePanel stays hidden until SearchCallback succeeds.
        HidePanel();
        twoOrThreePanel.SetActive(true);
        showItem.SetActive(true);
        searchBtn.gameObject.SetActive(true);
        searchInput.gameObject.SetActive(true);

        showBtn.gameObject.SetActive(false);
        filtBtn.gameObject.SetActive(false);
        text.gameObject.SetActive(false);
        favrioutGroBtn.gameObject.SetActive(false);
        favrioutProBtn.gameObject.SetActive(false);
    }

    /// <summary>
    /// 搜索
    /// </summary>
    /// <param name="value"></param>
    private void SearchInputEnd(string value)
    {
        // Clears the slots and requests pages 1 and 2 of the search. A numeric entry is parsed and
        // written back, so "007" is sent as "7"; anything else is sent as typed. The pageIndex
        // field is set directly, bypassing the PageIndex clamp.
        DestroyExitPrefab();
        int code;
        if (int.TryParse(value, out code))
        {

            if (LoadingPanel.loadingPanel != null)
            {
                LoadingPanel.loadingPanel.openLoading("正在加载，请稍候...");
            }
            pageIndex = 2;
            PCController.pcController.personGetProducts(GetData(null, code.ToString(), 1), SearchCallback);

            PCController.pcController.personGetProducts(GetData(null, code.ToString(), 2), SearchCallback);
        }
        else
        {
            if (LoadingPanel.loadingPanel != null)
            {
                LoadingPanel.loadingPanel.openLoading("正在加载，请稍候...");
            }
            pageIndex = 2;
            PCController.pcController.personGetProducts(GetData(null, value, 1), SearchCallback);

            PCController.pcController.personGetProducts(GetData(null, value, 2), SearchCallback);
        }
    }

    /// <summary>
    /// Search results fill slots the same way as ProductCallBack, but without filter chips, logo
    /// resizing or the isGoto check.
    /// </summary>
    private void SearchCallback(bool state, GetProductDetailsResponseData data)
    {
        if (state && data.IsOperationSuccess && data.Result.Products.Count >= 0)
        {
            RecorMsg(data.Result.RecordCount);

            pagePanel.SetActive(true);
            // Pages hold ten records, rounded up, so 23 records give 3 pages.
            PageCount = Mathf.CeilToInt(data.Result.RecordCount / 10f);

            PCDatabase.pcDatabase.insertProductByServiceResponseDatas(data.Result.Products, false);
            for (int i = 0; i < 10; i++)
            {
                GameObject clone;
                // With reloadpage 0, a new slot is created for each product and the loop stops
                // after the last one. Otherwise slots reloadpage*10+1 onward are refilled; for
                // example, reloadpage 2 refills slots 21-30. A missing slot hides the grid and
                // stops the loop.
                if(reloadpage == 0)
                {
                    if (i + 1 > data.Result.Products.Count)
                    {
                        break;
                    }
                    else
                    {
                        clone = Instantiate<GameObject>(productPerfab, ProductParent);
                        clone.name = namecount.ToString();
                        namecount++;
                        clone.transform.localEulerAngles = Vector3.zero;
                        clone.transform.localScale = Vector3.one;
                    }
                   
                }
                else
                {
                    if(ProductParent.Find((reloadpage * 10 + 1 + i).ToString())== null)
                    {
                        showItem.SetActive(false);
                        pagePanel.SetActive(false);
                        break;
                    }
                    else
                    {
                       
                        clone = ProductParent.Find((reloadpage * 10 + 1 + i).ToString()).gameObject;
                    }
                    
                }
                
                 
                // Only refilled slots reach this, because the create path breaks first. On the
                // last page, slots beyond the returned products are destroyed; for example, 3
                // products leave slots 4-10 of that page destroyed.
                if (PageIndex == PageCount && i + 1 > data.Result.Products.Count)
                {
                    Destroy(clone);
                }
                else
                {
                    clone.transform.Find("Text").GetComponent<Text>().text = string.Format("{0}/{1}", data.Result.Products[i].ID, data.Result.Products[i].Name);
                    // Renaming the placeholder children to the product ID and URL marks the slot
                    // as filled for UpdatePage and stores what Offset needs to reload its texture
                    // later.
                    clone.transform.Find("recordID").Find("ID").name = data.Result.Products[i].ID.ToString();
                    clone.transform.Find("recordID").Find("ButtonImageUrl").name = data.Result.Products[i].ButtonImageUrl;
                    Image img = clone.transform.Find("Image").GetComponent<Image>();

                    if (data.Result.Products[i].ButtonImageUrl != null && gameObject.activeSelf)
                    {
                        DownLoadUIManger.Instance.DownLoadTexture(data.Result.Products[i].ButtonImageUrl,img,data.Result.Products[i].ID.ToString());
                    }


                    // A logo is shown only when a file exists at
                    // GeneralPath/Logos/<companyID>/<companyID>.png.
                    string logoID = data.Result.Products[i].ProductCompanyID.ToString();
                    string filepath = ZFTools.GeneralPath + "/Logos/" + logoID + "/" + logoID + ".png";
                    clone.transform.Find("logo").gameObject.SetActive(ZFTools.isExit(filepath));
                    clone.transform.Find("logo").GetComponent<Image>().sprite = ZFTools.DisplaySprite(filepath);

                    bool showLogo = ZFTools.isExit(filepath);
                    Text miniTxt = clone.transform.Find("miniTxt").GetComponent<Text>();
                    // "多材质" is shown for mini-version products except in favourites, and the label
                    // moves down 20 units when a logo is shown.
                    miniTxt.text = data.Result.Products[i].IsMiniVersion&&!isClickFavriout ? "多材质" : string.Empty;
                    if(showLogo)
                        miniTxt.transform.localPosition = new Vector3(miniTxt.transform.localPosition.x, miniTxt.transform.localPosition.y-20, miniTxt.transform.localPosition.z);

                    DragProductItem dpitem = clone.GetComponent<DragProductItem>();
                    if (dpitem == null)
                    {
                        dpitem = clone.AddComponent<DragProductItem>();
                    }
                    dpitem.ID = data.Result.Products[i].ID;
                    dpitem.canShow = data.Result.Products[i].CanShow;
                    dpitem.guid = string.Empty;
                    // Products that cannot be shown are tinted grey (143/255 per channel).
                    clone.transform.Find("Image").GetComponent<Image>().color = dpitem.canShow ? new Color(255 / 255f, 255 / 255f, 255 / 255f) : new Color(143f / 255f, 143f / 255f, 143f / 255f);
                    clone.transform.Find("Tip").GetComponent<MouseEnterOrExit>().ShowObject = BiggerShow;
                }
            }
        }
        else
        {
            // On failure the page counter steps back by one, undoing the advance made for this
            // request, and the label shows the new value.
            PageIndex = PageIndex - 1;
            SetPageIndex(PageIndex);
            PCController.pcController.showAlertMessage(data.ErrorMessage, 3);
        }
        // The loading panel is closed and reloadpage cleared after success and failure alike, so
        // UpdatePage may request another page.
        if (LoadingPanel.loadingPanel != null)
        {
            LoadingPanel.loadingPanel.closeLoading();
        }
        reloadpage = 0;
    }

    /// <summary>
    /// Favourite-group results fill slots the same way as products. Each group's image URL is
    /// stored as recordID child 0 and downloaded with DownLoadButtonUrl, and each group's details
    /// are fetched by GUID. A record count of zero sets PageCount to 0.
    /// </summary>
    public void FavrioutZuHeCallBack(bool state, GetFavoriteGroupsReponseResultData data)
    {
        if (state && data.IsOperationSuccess)
        {
            showItem.SetActive(true);
            pagePanel.SetActive(true);
            RecorMsg(data.Result.RecordCount);
            if (data.Result.RecordCount > 0)
            {
                PageCount = Mathf.CeilToInt(data.Result.RecordCount / 10f);
                for (int i = 0; i <10; i++)
                {
                    GameObject clone;
                    if (reloadpage == 0)
                    {
                        if (i + 1 > data.Result.FavoriateGroups.Count)
                        {
                            break;
                        }
                        else
                        {
                            clone = Instantiate<GameObject>(productPerfab, ProductParent);
                            clone.name = namecount.ToString();
                            namecount++;
                            clone.transform.localEulerAngles = Vector3.zero;
                            clone.transform.localScale = Vector3.one;
                        }

                    }
                    else
                    {
                        if (ProductParent.Find((reloadpage * 10 + 1 + i).ToString()) == null)
                        {
                            showItem.SetActive(false);
                            pagePanel.SetActive(false);
                            break;
                        }
                        else
                        {

                            clone = ProductParent.Find((reloadpage * 10 + 1 + i).ToString()).gameObject;
                        }

                    }


                    if (PageIndex == PageCount && i + 1 > data.Result.FavoriateGroups.Count)
                    {
                        Destroy(clone);
                    }
                    else
                    {
                        clone.transform.Find("Text").GetComponent<Text>().text = string.Empty;
                        clone.transform.Find("recordID").GetChild(0).name = data.Result.FavoriateGroups[i].ImageUrl;

                        Image img = clone.transform.Find("Image").GetComponent<Image>();

                        if (data.Result.FavoriateGroups[i].ImageUrl != null && gameObject.activeSelf)
                        {
                            StartCoroutine(DownLoadButtonUrl(data.Result.FavoriateGroups[i].ImageUrl, img));
                        }

                        string guidStr = (data.Result.FavoriateGroups[i].GUID).ToString();
                        clone.transform.Find("logo").GetComponent<Image>().gameObject.SetActive(false);


                        // Runs once for each filled slot; the detail response is only stored in
                        // PCDatabase and is not shown.
                        PCController.pcController.personGroupsDetail(guidStr, delegate (bool state1, FavrioutGroupsDetailReponseData tempData)
                        {
                            if (state1 && tempData.IsOperationSuccess)
                            {
                                PCDatabase.pcDatabase.InsertFavrioutGroup(tempData.Result);
                            }
                        });

                        clone.transform.Find("miniTxt").GetComponent<Text>().text = string.Empty;

                        DragProductItem dpitem = clone.GetComponent<DragProductItem>();
                        if (dpitem == null)
                        {
                            dpitem = clone.AddComponent<DragProductItem>();
                        }
                        dpitem.canShow = true;
                        // Group slots are identified by guid and are always marked showable.
                        dpitem.guid = guidStr;
                        clone.transform.Find("Tip").GetComponent<MouseEnterOrExit>().ShowObject = BiggerShow;
                    }
                }
            }
            else
            {
                PageCount = 0;
            }
        }
        else
        {
            PageIndex = PageIndex - 1;
            SetPageIndex(PageIndex);
            PCController.pcController.showAlertMessage(data.ErrorMessage, 3);
        }

        if (LoadingPanel.loadingPanel != null)
        {
            LoadingPanel.loadingPanel.closeLoading();
        }
        reloadpage = 0;
    }
    /// <summary>
    /// Clears the slots and hides the grid, page bar, goto panel and level-2/3 panel. OnClickLevel1
    /// uses it when a leaf item is clicked a second time.
    /// </summary>
    private void HideOthers()
    {

        DestroyExitPrefab();
        showItem.SetActive(false);
        pagePanel.SetActive(false);
        gotoPanel.SetActive(false);
        twoOrThreePanel.SetActive(false);
        HideProdcutView();
    }
    /// <summary>
    /// Main product response for menu, filter, personal and favourite loads. Success shows the
    /// grid, recreates the filter chips, updates PageCount and the no-data text, stores the
    /// products in PCDatabase and fills up to ten slots. An empty result sets PageCount to 0.
    /// </summary>
    private void ProductCallBack(bool state, GetProductDetailsResponseData data)
    {

        if (state && data.IsOperationSuccess)
        {

            showItem.SetActive(true);
            pagePanel.SetActive(true);
            ShowFiltButton();
            PageCount = Mathf.CeilToInt(data.Result.RecordCount / 10f);
            if (data.Result != null)
            {
                RecorMsg(data.Result.RecordCount);
            }
            if (data.Result.Products.Count > 0 && data.Result.RecordCount > 0)
            {
                PCDatabase.pcDatabase.insertProductByServiceResponseDatas(data.Result.Products, false);
                for (int i = 0; i < 10; i++)
                {
                    GameObject clone;
                    if(reloadpage == 0)
                    {
                        if (i + 1 > data.Result.Products.Count)
                        {
                            break;
                        }
                        else
                        {
                            clone = Instantiate<GameObject>(productPerfab, ProductParent);
                            clone.name = namecount.ToString();
                            namecount++;
                            clone.transform.localEulerAngles = Vector3.zero;
                            clone.transform.localScale = Vector3.one;
                        }
                       
                    }
                    else
                    {
                        if (ProductParent.Find((reloadpage * 10 + 1 + i).ToString()) == null)
                        {
                            showItem.SetActive(false);
                            pagePanel.SetActive(false);
                            break;
                        }
                        else
                        {

                            clone = ProductParent.Find((reloadpage * 10 + 1 + i).ToString()).gameObject;
                        }
                    }
                   
                    if (PageIndex == PageCount && i + 1 > data.Result.Products.Count)
                    {
                        Destroy(clone);
                    }
                    else
                    {
                        clone.transform.Find("Text").GetComponent<Text>().text = string.Format("{0}/{1}", data.Result.Products[i].ID, data.Result.Products[i].Name);
                        clone.transform.Find("recordID").Find("ID").name = data.Result.Products[i].ID.ToString();
                        clone.transform.Find("recordID").Find("ButtonImageUrl").name =  data.Result.Products[i].ButtonImageUrl;
                        //上下滑动时 只有当前页加载文件
                        if (!isGoto)
                        {
                            Image img = clone.transform.Find("Image").GetComponent<Image>();

                            if (data.Result.Products[i].ButtonImageUrl != null && gameObject.activeSelf)
                            {
                                DownLoadUIManger.Instance.DownLoadTexture(data.Result.Products[i].ButtonImageUrl, img, data.Result.Products[i].ID.ToString());
                            }
                        }
                        else
                        {
                            // During a pending jump the sprite is left null, so only the pages
                            // near the target get textures through Offset.
                            clone.transform.Find("Image").GetComponent<Image>().sprite = null;
                        }



                        string logoID = data.Result.Products[i].ProductCompanyID.ToString();
                        string filepath = ZFTools.GeneralPath + "/Logos/" + logoID + "/" + logoID + ".png";

                        Text miniTxt = clone.transform.Find("miniTxt").GetComponent<Text>();
                        miniTxt.text = data.Result.Products[i].IsMiniVersion&&!isClickFavriout? "多材质" : string.Empty;
                
                        if (ZFTools.isExit(filepath))
                        {
                            Transform cloneLoto = clone.transform.Find("logo");
                            cloneLoto.gameObject.SetActive(true);
                            cloneLoto.GetComponent<Image>().sprite = ZFTools.DisplaySprite(filepath);

                            int srcWidth = cloneLoto.GetComponent<Image>().sprite.texture.width;
                            int srcHeight = cloneLoto.GetComponent<Image>().sprite.texture.height;

                            float maxWidth = 130.6f;
                            float maxHeight = 20;

                            // Fits the logo within 130.6 by 20 while keeping its aspect ratio. For
                            // example, a 200x50 texture gives 130.6/200*50 = 32.65 > 20, so the
                            // height becomes 20 and the width 20/50*200 = 80.
                            if ((maxWidth / srcWidth * srcHeight) > maxHeight)
                            {
                                cloneLoto.GetComponent<RectTransform>().sizeDelta = new Vector2(maxHeight / srcHeight * srcWidth, maxHeight);
                            }
                            else
                            {
                                cloneLoto.GetComponent<RectTransform>().sizeDelta = new Vector2(maxWidth, maxWidth / srcWidth * srcHeight);
                            }
                            // Offsets the logo by half its size to the right and down from its
                            // anchor.
                            cloneLoto.GetComponent<RectTransform>().anchoredPosition = new Vector2(cloneLoto.GetComponent<RectTransform>().rect.size.x / 2, -(cloneLoto.GetComponent<RectTransform>().rect.size.y / 2));

                            miniTxt.transform.localPosition = new Vector3(miniTxt.transform.localPosition.x, miniTxt.transform.localPosition.y - 20, miniTxt.transform.localPosition.z);

                        }
                        else
                        {
                            clone.transform.Find("logo").gameObject.SetActive(false);
                        }


                        DragProductItem dpitem = clone.GetComponent<DragProductItem>();
                        if (dpitem == null)
                        {
                            dpitem = clone.AddComponent<DragProductItem>();
                        }
                        dpitem.ID = data.Result.Products[i].ID;
                        dpitem.canShow = data.Result.Products[i].CanShow;
                        dpitem.guid = string.Empty;
                        clone.transform.Find("Image").GetComponent<Image>().color = dpitem.canShow ? new Color(255 / 255f, 255 / 255f, 255 / 255f) : new Color(143f / 255f, 143f / 255f, 143f / 255f);

                        clone.transform.Find("Tip").GetComponent<MouseEnterOrExit>().ShowObject = BiggerShow;
                    }
                }
            }
            else
            {
                PageCount = 0;
            }

        }
        else
        {
            PageIndex = PageIndex - 1;
            SetPageIndex(PageIndex);
            PCController.pcController.showAlertMessage(data.ErrorMessage, 3);
        }
        if (LoadingPanel.loadingPanel != null)
        {
            LoadingPanel.loadingPanel.closeLoading();
        }
        reloadpage = 0;
    }

    /// <summary>
    /// 删除实例画的预置
    /// </summary>
    private void DestroyExitPrefab()
    {
        // Resets the grid to an empty page 1. Coroutines are stopped so pending group-image
        // downloads do not write into slots; then the content scrolls to the top, slot naming
        // restarts at 1, and all slots plus the children of parent's first child are destroyed.
        // Destroy takes effect at frame end, so old slots can still be found by name until then.
        StopAllCoroutines();
        parent.localPosition = new Vector3(parent.localPosition.x, 0, parent.localPosition.z);
        currentPage = 1;
        namecount = 1;

        if (ProductParent.childCount > 0)
        {
            for (int i = ProductParent.childCount - 1; i >= 0; i--)
            {
                Destroy(ProductParent.GetChild(i).gameObject);
            }
        }
        for (int i = parent.GetChild(0).childCount - 1; i >= 0; i--)
        {
            Destroy(parent.GetChild(0).GetChild(i).gameObject);
        }
    }

    /// <summary>
    /// 检查这些筛选有没有。如果有说明还未创建出来
    /// </summary>
    private void ShowFiltButton()
    {
        // Adds a chip for each active filter value; CreateFiltButon skips values already shown.
        if (!filtMaterail.Equals(string.Empty))
        {
           
            CreateFiltButon(filtMaterail);
        }
        if (!filtStyle.Equals(string.Empty))
        {
            
            CreateFiltButon(filtStyle);
        }
        if (filtExtra.Count>0)
        {
           
            CreateFiltButon(filtExtra[0].Values[0]);
        }
    }

    /// <summary>
    /// 创建Filt显示条
    /// </summary>
    /// <param name="name"></param>
    private void CreateFiltButon(string name)
    {
        // Chips are named by their value so that Find detects duplicates. New chips get
        // PCController.textGreenColor with white text.
        if (showFilteTextParent.Find(name) == null)
        {
            GameObject go = Instantiate<GameObject>(filtButton);
            go.name = name;
            go.transform.SetParent(showFilteTextParent, false);
            go.GetComponentInChildren<Text>().text = name;
            go.transform.localEulerAngles = Vector3.zero;
            go.transform.localScale = Vector3.one;
            go.GetComponent<Image>().color = PCController.textGreenColor;
            go.GetComponentInChildren<Text>().color = Color.white;
        }
    }

    /// <summary>
    /// Hides the grid, page bar and filter panel without destroying slots.
    /// </summary>
    private void HideProdcutView()
    {
        showItem.SetActive(false);
        pagePanel.SetActive(false);
        filterPanel.SetActive(false);
    }

    /// <summary>
    /// Downloads an image with WWW and shows it in image at 145x144, centred. Errors are ignored
    /// and a destroyed image is skipped. It runs as a coroutine, so StopAllCoroutines in
    /// DestroyExitPrefab and Close cancels it.
    /// </summary>
    private IEnumerator DownLoadButtonUrl(string str, Image image)
    {
        WWW www = new WWW(str);
        yield return www;

        if (www.isDone && string.IsNullOrEmpty(www.error))
        {
            Texture2D tex = www.texture;
            Sprite spr = Sprite.Create(tex, new Rect(0, 0, tex.width, tex.height), new Vector2(0.5f, 0.5f));
            if (image != null)
            {
                RectTransform rt = (RectTransform)image.transform;
                if (rt != null)
                {
                    rt.sizeDelta = new Vector2(145, 144);
                    rt.localPosition = Vector3.zero;
                    image.sprite = spr;
                }
            }
        }
    }

    /// <summary>
    /// Loads the title image into spriteNo and sets selectState to false; the Obsolete attribute
    /// points to DownLoadUIManger.
    /// </summary>
    [Obsolete("Instead DownLoadUIManger")]
    private IEnumerator DownTitleImageUrl(LeftMenuCtor obj)
    {
        WWW www = new WWW(obj.data.TitleImageUrl);
        yield return www;
        if (www.isDone && string.IsNullOrEmpty(www.error))
        {
            if (obj != null)
            {
                Texture2D tex = www.texture;
                Sprite spr = Sprite.Create(tex, new Rect(0, 0, tex.width, tex.height), new Vector2(0.5f, 0.5f));
                obj.spriteNo = spr;
                obj.selectState = false;
            }
        }
    }

    /// <summary>
    /// Loads the selected title image into spriteYes and leaves selectState as it is.
    /// </summary>
    private IEnumerator DownTitleSelectedImageUrl(LeftMenuCtor obj)
    {
        WWW www = new WWW(obj.data.TitleSelectedImageUrl);
        yield return www;
        if (www.isDone && string.IsNullOrEmpty(www.error))
        {
            if (obj != null)
            {
                Texture2D tex = www.texture;
                Sprite spr = Sprite.Create(tex, new Rect(0, 0, tex.width, tex.height), new Vector2(0.5f, 0.5f));
                obj.spriteYes = spr;
            }
        }
    }

    /// <summary>
    /// Filter button record holding the button and the value it selects. Its list index equals the
    /// button's name, which the click handlers parse back.
    /// </summary>
    private class MaterialButtonNode
    {
        public GameObject item;
        public string value;
    }

    public class StyleButtonNode
    {
        public GameObject item;
        public Text text;
        public string value;
    }

    public class ExtraButtonNode
    {
        public GameObject item;
        public Text text;
        public string value;
        /// <summary>
        /// Holds the entry's ConfID, which ClickExtraData sends as ExtraConfID.
        /// </summary>
        public int id;
    }

    /// <summary>
    /// Rebuilt by CreateMaterial, CreateStyle and CreateExtraData and cleared by FilterSearch;
    /// ResetFilter recolours whatever they hold.
    /// </summary>
    private List<MaterialButtonNode> _materialNode = new List<MaterialButtonNode>();
    private List<StyleButtonNode> _styleNode = new List<StyleButtonNode>();
    private List<ExtraButtonNode> _extraNode = new List<ExtraButtonNode>();
    /// <summary>
    /// Selected filter values. An empty string means no filter, and "全部" is turned into empty
    /// before sending. filtExtra holds at most one entry, because ClickExtraData clears it before
    /// adding.
    /// </summary>
    private string filtMaterail = string.Empty;
    private string filtStyle = string.Empty;
    private List<ExtraValue> filtExtra = new List<ExtraValue>();
    /// <summary>
    /// Clears the values, forgets tempMenuCtor, and highlights the first button of each group,
    /// which is the "全部" entry that FilterView inserts.
    /// </summary>
    private void ResetFilter()
    {
        filtMaterail = string.Empty;
        filtStyle = string.Empty;
        filtExtra.Clear();
        tempMenuCtor = null;

        if (_materialNode.Count > 0)
        {
            for (int i = 0; i < _materialNode.Count; i++)
            {
                if (i == 0)
                {
                    _materialNode[i].item.GetComponent<Image>().color = PCController.textGreenColor;
                    _materialNode[i].item.GetComponentInChildren<Text>().color = Color.white;

                }
                else
                {
                    _materialNode[i].item.GetComponent<Image>().color = Color.white;
                    _materialNode[i].item.GetComponentInChildren<Text>().color = Color.black;

                }
            }
        }
        if (_styleNode.Count > 0)
        {
            for (int i = 0; i < _styleNode.Count; i++)
            {
                if (i == 0)
                {
                    _styleNode[i].item.GetComponent<Image>().color = PCController.textGreenColor;
                    _styleNode[i].item.GetComponentInChildren<Text>().color = Color.white;

                }
                else
                {
                    _styleNode[i].item.GetComponent<Image>().color = Color.white;
                    _styleNode[i].item.GetComponentInChildren<Text>().color = Color.black;

                }
            }
        }
        if (_extraNode.Count > 0)
        {
            for (int i = 0; i < _extraNode.Count; i++)
            {
                if (i == 0)
                {
                    _extraNode[i].item.GetComponent<Image>().color = PCController.textGreenColor;
                    _extraNode[i].item.GetComponentInChildren<Text>().color = Color.white;

                }
                else
                {
                    _extraNode[i].item.GetComponent<Image>().color = Color.white;
                    _extraNode[i].item.GetComponentInChildren<Text>().color = Color.black;

                }
            }
        }


    }

    /// <summary>
    /// Rebuilds the filter panel from currentLeftMenu's Filters. Empty entries are removed from the
    /// menu's own lists for good, while the "全部" entry inserted at index 0 for building is removed
    /// again afterwards. Extra entries already valued "全部" are dropped, so only the inserted one,
    /// with ConfID 0, stays.
    /// </summary>
    private void FilterView()
    {
        // Passing 1 clears the no-data message while the filter panel is shown.
        RecorMsg(1);
        if (currentLeftMenu != null)
        {
                HideProdcutView();
                filterPanel.SetActive(true);

                if (filtParent.childCount > 0)
                {
                    for (int i = filtParent.childCount - 1; i >= 0; i--)
                    {
                        Destroy(filtParent.GetChild(i).gameObject);
                    }
                } 
                //显示附加数据到面板上
                List<string> tempMaterila = currentLeftMenu.data.Filters.Materials;
                List<string> tempStyle = currentLeftMenu.data.Filters.Styles;
                List<ClientMeunFilterProductExtraData> tempExtra = currentLeftMenu.data.Filters.ProductExtraData;

                if(tempMaterila.Count > 0)
                {
                    for (int i = 0; i < tempMaterila.Count; i++)
                    {
                    if (string.IsNullOrEmpty(tempMaterila[i]))
                    {
                        tempMaterila.RemoveAt(i);
                        i--;
                    }
                }
                    tempMaterila.Insert(0, "全部");

                    CreateMaterial("材质", tempMaterila);
                    tempMaterila.RemoveAt(0);
                }


               
                if (tempStyle.Count > 0)
                {
                    for (int i = 0; i < tempStyle.Count; i++)
                    {
                    if (string.IsNullOrEmpty(tempStyle[i]))
                    {
                        tempStyle.RemoveAt(i);
                        i--;
                    }
                }
                    tempStyle.Insert(0, "全部");
                    CreateStyle("风格", tempStyle);
                    tempStyle.RemoveAt(0);
                }


                if (tempExtra.Count > 0)
                {
                    for (int i = 0; i < tempExtra.Count; i++)
                    {
                    if (string.IsNullOrEmpty(tempExtra[i].Value) || tempExtra[i].Value.Equals("全部"))
                    {
                        tempExtra.RemoveAt(i);
                        i--;
                    }
                }
                    // The inserted entry is always at index 0, which ClickExtraData treats as no
                    // extra filter.
                    tempExtra.Insert(0, new ClientMeunFilterProductExtraData()
                    {
                        ConfID = 0,
                        ConfDescription = "类别",
                        Value = "全部"
                    });

                    CreateExtraData("类别", tempExtra);
                    tempExtra.RemoveAt(0);
                }
        }
    }

    /// <summary>
    /// 创建材质文字
    /// </summary>
    /// <param name="title"></param>
    /// <param name="tempMaterila"></param>
    private void CreateMaterial(string title, List<string> tempMaterila)
    {
        // Builds a titled group of buttons named 0..n-1. When the panel is reopened for the menu
        // the filter was applied to, the saved choice is highlighted again; otherwise the first
        // button ("全部") is clicked, which sets filtMaterail to it.
        _materialNode.Clear();
        GameObject material = tempFilterGame(title);
        for (int i = 0; i < tempMaterila.Count; i++)
        {
            GameObject tempFilter = Instantiate<GameObject>(filtButton);
            tempFilter.name = i.ToString();
            tempFilter.transform.SetParent(material.transform);
            tempFilter.transform.localEulerAngles = Vector3.zero;
            tempFilter.transform.localScale = Vector3.one;
            tempFilter.transform.Find("Text").GetComponent<Text>().text = tempMaterila[i];
            tempFilter.transform.GetComponent<Button>().onClick.AddListener(() => { ClickMaterail(tempFilter); });
            MaterialButtonNode data = new MaterialButtonNode();
            data.item = tempFilter;
            data.value = tempMaterila[i];
            _materialNode.Add(data);

            if (tempMenuCtor != null && tempMenuCtor == currentLeftMenu)
            {
                // Runs once per created button and recolours the buttons made so far; the last run
                // covers them all.
                ClickDefaultMaterial();
            }
            else if (i== 0) {
                ClickMaterail(tempFilter);
            }
        }


    }

    /// <summary>
    /// 设置之前选中的文字
    /// </summary>
    private void ClickDefaultMaterial()
    {
        foreach (var item in _materialNode)
        {
            // An empty saved value matches the "全部" button.
            if (item.value.Equals(filtMaterail)||(string.IsNullOrEmpty(filtMaterail)&& item.value.Equals("全部")))
            {
                item.item.GetComponent<Image>().color = PCController.textGreenColor;
                item.item.GetComponentInChildren<Text>().color = Color.white;
            }
            else
            {
                item.item.GetComponent<Image>().color = Color.white;
                item.item.GetComponentInChildren<Text>().color = Color.black;
            }
        }
    }

    private void ClickMaterail(GameObject go)
    {
        // The button's name is its index, set by CreateMaterial.
        int index = int.Parse(go.name);
        for (int i = 0; i < _materialNode.Count; i++)
        {
            if (index == i)
            {
                _materialNode[i].item.GetComponent<Image>().color = PCController.textGreenColor;
                _materialNode[i].item.GetComponentInChildren<Text>().color = Color.white;

                filtMaterail = _materialNode[i].value;
            }
            else
            {
                _materialNode[i].item.GetComponent<Image>().color = Color.white;
                _materialNode[i].item.GetComponentInChildren<Text>().color = Color.black;

            }
        }
    }


    /// <summary>
    /// 创建风格文字
    /// </summary>
    /// <param name="title"></param>
    /// <param name="tempStyle"></param>
    private void CreateStyle(string title, List<string> tempStyle)
    {
        // Same pattern as CreateMaterial, applied to styles and filtStyle.
        GameObject style = tempFilterGame(title);
        _styleNode.Clear();
        for (int i = 0; i < tempStyle.Count; i++)
        {
            GameObject tempFilter = Instantiate<GameObject>(filtButton);
            tempFilter.name = i.ToString();
            tempFilter.transform.SetParent(style.transform);
            tempFilter.transform.localEulerAngles = Vector3.zero;
            tempFilter.transform.localScale = Vector3.one;
            tempFilter.transform.Find("Text").GetComponent<Text>().text = tempStyle[i];
            tempFilter.transform.GetComponent<Button>().onClick.AddListener(() => { ClickStyle(tempFilter); });

            StyleButtonNode data = new StyleButtonNode();
            data.item = tempFilter;
            data.value = tempStyle[i];
            _styleNode.Add(data);

            if (tempMenuCtor != null && tempMenuCtor == currentLeftMenu)
            {
                ClickDefaultStyle();
            }
            else if (i == 0)
            {
                ClickStyle(tempFilter);
            }
        }
    }

    /// <summary>
    /// 设置之前选中的风格
    /// </summary>
    private void ClickDefaultStyle()
    {
        foreach (var item in _styleNode)
        {
            if (item.value.Equals(filtStyle)||(string.IsNullOrEmpty(filtStyle) && item.value.Equals("全部")))
            {
                item.item.GetComponent<Image>().color = PCController.textGreenColor;
                item.item.GetComponentInChildren<Text>().color = Color.white;
            }
            else
            {
                item.item.GetComponent<Image>().color = Color.white;
                item.item.GetComponentInChildren<Text>().color = Color.black;
            }
           
        }

    }
    private void ClickStyle(GameObject go)
    {
        int index = int.Parse(go.name);
        for (int i = 0; i < _styleNode.Count; i++)
        {
            if (index == i)
            {
                _styleNode[i].item.GetComponent<Image>().color = PCController.textGreenColor;
                _styleNode[i].item.GetComponentInChildren<Text>().color = Color.white;

                filtStyle = _styleNode[i].value;
            }
            else
            {
                _styleNode[i].item.GetComponent<Image>().color = Color.white;
                _styleNode[i].item.GetComponentInChildren<Text>().color = Color.black;

            }
        }

    }

    private void CreateExtraData(string title, List<ClientMeunFilterProductExtraData> tempExtra)
    {
        // Same pattern for extra categories; each node also keeps the entry's ConfID.
        GameObject style = tempFilterGame(title);
        _extraNode.Clear();
        for (int i = 0; i < tempExtra.Count; i++)
        {
            GameObject tempFilter = Instantiate<GameObject>(filtButton);
            tempFilter.name = i.ToString();
            tempFilter.transform.SetParent(style.transform);
            tempFilter.transform.localEulerAngles = Vector3.zero;
            tempFilter.transform.localScale = Vector3.one;
            tempFilter.transform.Find("Text").GetComponent<Text>().text = tempExtra[i].Value;
            tempFilter.transform.GetComponent<Button>().onClick.AddListener(() => { ClickExtraData(tempFilter); });

            ExtraButtonNode data = new ExtraButtonNode();
            data.item = tempFilter;
            data.value = tempExtra[i].Value;
            data.id = tempExtra[i].ConfID;
            _extraNode.Add(data);
            if (tempMenuCtor != null && tempMenuCtor == currentLeftMenu)
            {
                if(tempExtra.Count>0)
                    ClickDefaultExtraData();
            }
            else if (i == 0)
            {
                ClickExtraData(tempFilter);
            }
        }
    }

    private void ClickDefaultExtraData()
    {
        //显示default
        if (filtExtra.Count <= 0) { return; }
        foreach (var item in _extraNode)
        {
            if (item.value.Equals(filtExtra[0].Values[0])||(string.IsNullOrEmpty(filtExtra[0].Values[0]) && item.value.Equals("全部")))
            {
                item.item.GetComponent<Image>().color = PCController.textGreenColor;
                item.item.GetComponentInChildren<Text>().color = Color.white;
            }
            else
            {
                item.item.GetComponent<Image>().color = Color.white;
                item.item.GetComponentInChildren<Text>().color = Color.black;
            }
        }
    }

    private void ClickExtraData(GameObject go)
    {
        // Index 0, the inserted "全部" with ConfID 0, leaves filtExtra empty. Any other choice
        // stores a single ExtraValue with that ConfID and value.
        int index = int.Parse(go.name);
        if (filtExtra.Count > 0)
        {
            filtExtra.Clear();
        }

        for (int i = 0; i < _extraNode.Count; i++)
        {
            if (index == i)
            {
                _extraNode[i].item.GetComponent<Image>().color = PCController.textGreenColor;
                _extraNode[i].item.GetComponentInChildren<Text>().color = Color.white;


                if (index == 0)
                {
                    filtExtra.Clear();
                }
                else
                {
                    ExtraValue temp = new ExtraValue();
                    temp.ExtraConfID = _extraNode[i].id;
                    temp.Values = new string[] { _extraNode[i].value };
                    filtExtra.Add(temp);
                }

            }
            else
            {
                _extraNode[i].item.GetComponent<Image>().color = Color.white;
                _extraNode[i].item.GetComponentInChildren<Text>().color = Color.black;

            }
        }
    }

    /// <summary>
    /// Adds a title text and an empty content panel under filtParent and returns the panel that the
    /// buttons go into.
    /// </summary>
    private GameObject tempFilterGame(string title)
    {
        GameObject material = Instantiate<GameObject>(filtTitleText);
        material.GetComponent<Text>().text = title;
        material.transform.SetParent(filtParent);
        material.transform.localEulerAngles = Vector3.zero;
        material.transform.localScale = Vector3.one;

        GameObject contnet = Instantiate<GameObject>(filterContentPanel);
        contnet.transform.SetParent(filtParent);
        contnet.transform.localEulerAngles = Vector3.zero;
        contnet.transform.localScale = Vector3.one;
        return contnet;
    }

    /// <summary>
    /// Applies the filter. Slots are cleared, "全部" is turned into empty, pages 1 and 2 are
    /// requested for currentLeftMenu, and the grid replaces the filter panel. The node lists are
    /// cleared because FilterView rebuilds them, and tempMenuCtor records the menu so its filter
    /// survives later clicks on it.
    /// </summary>
    private void FilterSearch()
    {
        PageIndex = 2;
        DestroyExitPrefab();

        filtMaterail= filtMaterail.Equals("全部") ? string.Empty : filtMaterail;
        filtStyle = filtStyle.Equals("全部") ? string.Empty : filtStyle;
        if (filtExtra.Count > 0)
        {
            filtExtra = filtExtra[0].Values[0].Equals("全部") ? null : filtExtra;
        }
        GetProductsRequestData data = GetData(currentLeftMenu.data.ID, string.Empty, 1,false, filtMaterail, filtStyle, filtExtra);
        GetProductsRequestData data1 = GetData(currentLeftMenu.data.ID, string.Empty, 2, false, filtMaterail, filtStyle, filtExtra);
        filterPanel.SetActive(false);
        showItem.SetActive(true);
        pagePanel.SetActive(true);
        PCController.pcController.personGetProducts(data, ProductCallBack);
        PCController.pcController.personGetProducts(data1, ProductCallBack);
        _materialNode.Clear();
        _styleNode.Clear();
        _extraNode.Clear();

        if (tempMenuCtor == null || tempMenuCtor != currentLeftMenu)
        {
            
            tempMenuCtor = currentLeftMenu;
        }

    }

    private void ClearFilter()
    {
        filtMaterail = string.Empty;
        filtStyle = string.Empty;
        filtExtra.Clear();
    }

    /// <summary>
    /// Unfiltered, non-favourite request; each shorter overload fills in defaults and calls the
    /// full one.
    /// </summary>
    private GetProductsRequestData GetData(int? searchId, string key, int pageIndex)
    {
        return GetData(searchId, key, pageIndex, false);
    }

    private GetProductsRequestData GetData(int? serachId, string key, int pageIndex, bool isFavriout)
    {
        return GetData(serachId, key, pageIndex, isFavriout, string.Empty, string.Empty, null);
    }

    /// <summary>
    /// One page of ten of the customer's mini products.
    /// </summary>
    private GetCustomerMiniProductsRequestData GetMiniData(int pageIndex)
    {
        return new GetCustomerMiniProductsRequestData
        {
            CustomerID = ZFTools.GetCustomerID(),
            PageIndex = pageIndex,
            PageSize = 10
        };
    }

    /// <summary>
    /// Every product request uses page size 10, prices 0 to 999999, descending order and isShowIn3D
    /// true. A null searchId means no menu restriction.
    /// </summary>
    private GetProductsRequestData GetData(int? searchId, string key, int pageIndex, bool isFavriout, string material, string style, List<ExtraValue> value)
    {
        return new GetProductsRequestData
        {
            CustomerID = ZFTools.GetCustomerID(),
            IsProductPortal = false,
            PurposeType = 0,
            FromPrice = 0,
            ToPrice = 999999,
            SearchKey = key,
            Meterial = material,
            Style = style,
            ProdutExtraValues = value,
            PageIndex = pageIndex,
            PageSize = 10,
            OrderByType = 0,
            isShowIn3D = true,
            IsOlnyCustomerFavorite = isFavriout,
            ClientMenuID = searchId,
            IsDescending = true
        };
    }
    /// <summary>
    /// Clears the current menu and resets PageIndex, which the setter stores as 2.
    /// </summary>
    private void Destroy()
    {
        currentLeftMenu = null;
        PageIndex = 1;
    }
    /// <summary>
    /// Shows the no-data message for a count of zero or less and clears it otherwise; FilterView
    /// and the show button pass 1 just to clear it.
    /// </summary>
    private void RecorMsg(int count)
    {
        if (count <= 0)
        {
            RecordText.text = "目前暂无数据";
        }
        else
        {
            RecordText.text = string.Empty;
        }
    }
    /// <summary>
    /// Collapses the selected level-1 item by passing it back to clickedMenuLevel1, where the
    /// matching ID switches it off, and then hides all product views.
    /// </summary>
    public void CloseActivityPanel()
    {
        if (curLeftMenuLevel1 != null)
        {
            clickedMenuLevel1(curLeftMenuLevel1.gameObject);
        }

        HidePanel();
    }

    /// <summary>
    /// Resets the whole right-hand area: slots destroyed, every panel hidden, single panels closed
    /// and the no-data text cleared.
    /// </summary>
    private void HidePanel()
    {
        DestroyExitPrefab();
        twoOrThreePanel.SetActive(false);
        gotoPanel.SetActive(false);
        pagePanel.SetActive(false);
        showItem.SetActive(false);
        filterPanel.SetActive(false);
        CloseAllSinglePanel();
        RecordText.text = string.Empty;

    }

    /// <summary>
    /// Stops downloads before collapsing the menu and hiding the product views.
    /// </summary>
    public override void Close()
    {
        base.Close();
        StopAllCoroutines();
        CloseActivityPanel();
    }

    private void OnDestroy()
    {
        // Stops any image download still running, so none writes into destroyed slots.
        StopAllCoroutines();
    }
}
