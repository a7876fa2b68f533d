/*
 * Shows a house layout solution: a pageable image viewer, pooled product rows, a favourite toggle
 * and buttons that open the design in 3D for editing or save-as. Initialize must come before Open.
 * It stores the result, fills the texture cache with null placeholders keyed by URL and sets page
 * 0. Open then starts downloads that fill those placeholders and redraw the current page, and it
 * fills product rows from the pool. Close clears both caches, stops the downloads and hides the
 * rows but keeps the pool.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

public class ViewSolutionsDetailsPanel : UIView
{
    public Button closeBtn, to3DBtn, favrioutnBtn, editorBtn, saveAsBtn;
    public RawImage solutionImage;
    public Button leftBtn, rightBtn;
    public GameObject furPrefab;
    public Button showImageBtn;
    public Transform parent;
    public Text pageText;
    public GameObject editOrSaveGame;
    public GameObject mask;
    /// <summary>
    /// Set by Initialize; Open, the favourite setter, SingleImageClick and the 3D buttons all read
    /// it.
    /// </summary>
    GetHouseLayoutSolutionDetailReponseData Result { get; set; }

    public Image FavrioutImage
    {
        get
        {
            // Fetches the favourite button's Image on first use and caches it in favrioutImage.
            if (favrioutImage == null)
            {
                favrioutImage = favrioutnBtn.GetComponent<Image>();
            }

            return favrioutImage;
        }
    }
    /// <summary>
    /// 自定义套餐图片缓存集
    /// </summary>
    public List<BuildingImages> imagesList;
    /// <summary>
    /// 方案图片纹理缓存集
    /// </summary>
    Dictionary<string, Texture2D> insetsTextureList = new Dictionary<string, Texture2D>();
    /// <summary>
    /// Id passed to Initialize and forwarded to OpenExistingDesign.
    /// </summary>
    int solutionID;
    private string jsonValue;
    private List<ProductNode> _nodeList;
    /// <summary>
    /// Whether the edit/save-as group is shown; to3DBtn toggles it for VIP users, and Init and
    /// Close reset it to false.
    /// </summary>
    bool editorState = false;
    public Sprite favrioutSprite, unFavrioutSprite;
    int pageIndex;
    /// <summary>
    /// true代表详情页跳来的，false就是从房屋设计跳来的
    /// </summary>
    bool detailOrHouse;
    Image favrioutImage;
    /// <summary>
    /// Set from the image count in Initialize and used as the upper bound of the page clamp.
    /// </summary>
    public int PageCount;
    /// <summary>
    /// 当前是否是已收藏状态
    /// </summary>
    bool favrioutSate;
    public Texture2D defalutTex;
    /// <summary>
    /// Copy of the last page set through PageIndex; download coroutines compare it with PageIndex
    /// before redrawing.
    /// </summary>
    int TempIndex;


    public int PageIndex
    {
        get { return pageIndex; }
        private set
        {
            // The texture is cleared first, so a page whose image has not arrived shows nothing.
            solutionImage.texture = null;

            // The upper clamp runs before the lower one, so PageCount 0 gives -1 and then 0. Value
            // 5 with PageCount 3 becomes 2 and shows 3/3 with only the left arrow.
            if (value >= PageCount)
            {
                value = PageCount - 1;
            }
            if (value <= 0)
            {
                value = 0;
            }

            ButtonState(value > 0, value + 1 < PageCount);
            pageIndex = value;
            TempIndex = value;
            pageText.text = string.Format("{0}/{1}", value + 1, PageCount);
            if (imagesList.Count > 0)
            {
                if (imagesList.Count > value)
                {
                    // A page is drawn only once its URL is a cache key; Initialize adds the keys
                    // and downloads fill the values.
                    if ((insetsTextureList.ContainsKey(imagesList[value].ImageURL))
                       || insetsTextureList.ContainsKey(imagesList[value].SmallImageURL))
                    {
                        // PNG or JPG full URLs are shown directly, with the mask on while that
                        // texture is still null. Other pages fall back to their small image, which
                        // may itself still be null.
                        if ((imagesList[value].ImageURL.ToLower().EndsWith("png")) || (imagesList[value].ImageURL.ToLower().EndsWith("jpg")))
                        {
                            if (insetsTextureList[imagesList[value].ImageURL] == null)
                            {
                                mask.SetActive(true);
                            }
                            else
                            {
                                mask.SetActive(false);
                            }

                            solutionImage.texture = insetsTextureList[imagesList[value].ImageURL];
                        }
                        else
                        {
                            mask.SetActive(false);
                            solutionImage.texture = insetsTextureList[imagesList[value].SmallImageURL];
                        }

                    }
                }
            }
            else
            {
                // With no images the counter is rewritten as 0/PageCount, which is 0/0 for an
                // empty solution.
                pageText.text = string.Format("{0}/{1}", 0, PageCount);
                mask.SetActive(false);
            }

        }

    }

    /// <summary>
    /// 收藏状态
    /// </summary>
    public bool FavrioutState
    {
        get { return favrioutSate; }
        private set
        {
            // An unchanged value skips the server call.
            if (value == favrioutSate)
            {
                return;
            }
            // State and sprite change only when the server took the request.
            ZFTools.RoomSolutionState(value, Result.GUID, (n) =>
            {

                if (n)
                {
                    FavrioutImage.sprite = value ? favrioutSprite : unFavrioutSprite;
                    favrioutSate = value;
                }
                else
                {
                    return;
                }
            });

        }
    }

    public override void Init()
    {
        // Init wires every button once, hides the edit/save-as group and pre-creates three product
        // rows.
        closeBtn.onClick.AddListener(() =>
        {
            Close();
        });

        to3DBtn.onClick.AddListener(() =>
        {
            // For VIP users to3DBtn only reveals or hides the edit/save-as buttons; other users
            // get the VIP panel with an empty callback.
            if (ZFTools.IsVip)
            {
                editorState = !editorState;
                editOrSaveGame.SetActive(editorState);
            }
            else
            {
                VipPanel.Instance.Open(() => { });
            }

        });
        editorBtn.onClick.AddListener(() =>
        {
            // Edit passes mode 0 and save-as passes mode 1 to OpenExistingDesign.
            To3DScenceClick(0);
        });
        saveAsBtn.onClick.AddListener(() =>
        {
            To3DScenceClick(1);
        });
        favrioutnBtn.onClick.AddListener(() =>
        {
            // The toggle starts from the state the server last accepted, not from the sprite.
            FavrioutState = !FavrioutState;
        });
        leftBtn.onClick.AddListener(() =>
        {
            // Arrow presses go through the clamping setter, so they never leave the image range.
            PageIndex--;
        });

        rightBtn.onClick.AddListener(() =>
        {
            PageIndex++;
        });

        showImageBtn.onClick.AddListener(SingleImageClick);

        editorState = false;
        editOrSaveGame.SetActive(editorState);
        CreatePool(3);
        mask.SetActive(false);
    }



    public void Initialize(GetHouseLayoutSolutionDetailReponseData result, int id, bool state)
    {
        // A null result leaves the panel as it was.
        if (result == null) return;

        FavrioutImage.sprite = result.IsCustomerFavourite ? favrioutSprite : unFavrioutSprite;
        // The field is written directly, bypassing the setter, so loading a solution sends no
        // favourite request.
        favrioutSate = result.IsCustomerFavourite;

        //判断是否是详情页打开自己打开的
        detailOrHouse = state;


        this.Result = result;
        FavrioutImage.sprite = result.IsCustomerFavourite ? favrioutSprite : unFavrioutSprite;

        // A failure in the image loop or in InsertLocation is only logged, and the page is still
        // reset to 0 afterwards.
        try
        {
            imagesList = Result.Images;
            PageCount = imagesList.Count;


            if (result.Images.Count > 0)
            {
                for (int i = 0; i < imagesList.Count; i++)
                {
                    if (!string.IsNullOrEmpty(imagesList[i].ImageURL))
                    {
                        // A new PNG/JPG full URL gets a null placeholder and skips its small
                        // image. Other entries register their small image instead, and entries
                        // without a full URL are skipped entirely.
                        if (imagesList[i].ImageURL.ToLower().EndsWith("png") || imagesList[i].ImageURL.ToLower().EndsWith("jpg"))
                        {
                            if (!insetsTextureList.ContainsKey(imagesList[i].ImageURL))
                            {
                                insetsTextureList.Add(imagesList[i].ImageURL, null);
                                continue;
                            }

                        }

                        if (!string.IsNullOrEmpty(imagesList[i].SmallImageURL) && !insetsTextureList.ContainsKey(imagesList[i].SmallImageURL))
                        {
                            insetsTextureList.Add(imagesList[i].SmallImageURL, null);
                        }
                    }
                }

            }

            PCDatabase.pcDatabase.InsertLocation(result.SolutionArea);

        }
        catch (Exception e)
        {
            Debug.Log(e.Message);
        }

        // Going through the setter draws page 0 and its arrows while the textures are still
        // placeholders; Open's downloads redraw it later.
        PageIndex = 0;
        solutionID = id;
    }

    /// <summary>
    /// Downloads one URL and stores the texture only if that key still holds a null placeholder. It
    /// then redraws by re-setting PageIndex when the current page's full or small texture is
    /// present.
    /// </summary>
    private IEnumerator GetSmallTextrue(string str)
    {
        WWW www = new WWW(str);
        yield return www;
        if (String.IsNullOrEmpty(www.error) && www.isDone)
        {
            Texture2D texture2D = www.texture;

            // The key check keeps a late result from adding new entries, and the null check keeps
            // the first texture stored.
            if (insetsTextureList.ContainsKey(str) && (insetsTextureList[str] == null))
            {
                insetsTextureList[str] = texture2D;
            }


            if (((insetsTextureList.ContainsKey(imagesList[PageIndex].ImageURL))
                && (insetsTextureList[imagesList[PageIndex].ImageURL] != null) && TempIndex == PageIndex)
                ||
                (imagesList[PageIndex].SmallImageURL != null && (insetsTextureList.ContainsKey(imagesList[PageIndex].SmallImageURL))
                && (insetsTextureList[imagesList[PageIndex].SmallImageURL] != null)
                 && TempIndex == PageIndex)
                )
            {
                // Assigning the same index reruns the setter, so the newly cached texture and mask
                // state are applied.
                PageIndex = TempIndex;
            }
        }

    }
    /// <summary>
    /// 正常打开面板
    /// </summary>
    public override void Open()
    {
        base.Open();
        //加载完成关闭等待框
        ZFTools.CloseLoadingPanel();

        if (imagesList != null && imagesList.Count > 0)
        {
            for (int i = 0; i < imagesList.Count; i++)
            {
                // Coroutines cannot start on an inactive GameObject, hence the activeSelf check.
                // Each image fetches its PNG/JPG full URL, or otherwise its small URL, which
                // matches the keys Initialize registered.
                if (!string.IsNullOrEmpty(imagesList[i].ImageURL) && this.gameObject.activeSelf)
                {
                    if (imagesList[i].ImageURL.ToLower().EndsWith("png") ||
                        imagesList[i].ImageURL.ToLower().EndsWith("jpg"))
                    {
                        StartCoroutine(GetSmallTextrue(imagesList[i].ImageURL));
                    }

                    else if (!string.IsNullOrEmpty(imagesList[i].SmallImageURL))
                    {
                        StartCoroutine(GetSmallTextrue(imagesList[i].SmallImageURL));
                    }

                }
            }
        }



        // CreatePool grows the pool to the product count and hides every row, so only the rows
        // filled below become visible; with no prefab, no rows are shown.
        if (CreatePool(Result.Products.Count))
        {
            if (Result.Products.Count > 0)
            {
                for (int i = 0; i < Result.Products.Count; i++)
                {
                    _nodeList[i].item.SetActive(true);
                    // The top line reads [ProductID]Name. The info line is ProductID-PriceID-Name
                    // followed by the count label; product 7 with price 3 named chair gives
                    // 7-3-chair.
                    _nodeList[i].topText.text =
                        string.Format("[{0}]{1}", Result.Products[i].ProductID, Result.Products[i].Product.Name);
                    _nodeList[i].infoText.text = string.Format("{0}-{1}-{2} ", Result.Products[i].ProductID,
                        Result.Products[i].PriceID,
                        Result.Products[i].Product.Name) + string.Format("数量{0}", Result.Products[i].Count);

                    if (this.gameObject.activeSelf)
                    {
                        // Each thumbnail URL is recorded once, so Close can release it from
                        // UnityDownloadTexture's cache.
                        if (!loadedSmallImage.Contains(Result.Products[i].Product.SmallImageURL))
                        {
                            loadedSmallImage.Add(Result.Products[i].Product.SmallImageURL);
                        }
                        UnityDownloadTexture.unityDownloadTexture.DownloadTextureByURL(
                            Result.Products[i].Product.SmallImageURL,
                            _nodeList[i].image.gameObject,
                            downloadTextureByURLCallback);
                    }

                }
            }
        }
    }
    /// <summary>
    /// Thumbnail URLs requested by Open, with no duplicates; Close releases them and empties the
    /// list.
    /// </summary>
    List<string> loadedSmallImage = new List<string>();

    /// <summary>
    /// Wraps a downloaded texture in a full-size sprite with a centred pivot and puts it on the
    /// row's Image. Errors and targets without an Image are ignored.
    /// </summary>
    void downloadTextureByURLCallback(string url, bool isError, Texture2D tex, GameObject textureGObj)
    {
        if (!isError)
        {
            if ((textureGObj != null) && (textureGObj.GetComponent<Image>() != null))
            {
                Sprite _spriteTemp = Sprite.Create(
                    tex,
                    new Rect(0,
                        0,
                        tex.width,
                        tex.height),
                    new Vector2(0.5f, 0.5f));
                textureGObj.GetComponent<Image>().sprite = _spriteTemp;
            }

        }
    }

    void To3DScenceClick(int stateID)
    {
        // Hands the stored result and solution id to PCController together with the chosen mode.
        PCController.pcController.OpenExistingDesign(Result, solutionID, stateID);
    }

    void SingleImageClick()
    {
        // Opens only when the current page's full URL is a cache key, so pages registered by their
        // small image do not open. The cached texture is passed when it has been downloaded,
        // otherwise null.
        if (imagesList.Count > 0 && insetsTextureList.ContainsKey(imagesList[pageIndex].ImageURL))
        {
            string url = imagesList[pageIndex].ImageURL;
            string imageRoomGuid = imagesList[pageIndex].RoomGUID;
            string imageGuid = imagesList[pageIndex].GUID;
            string solutionGuid = Result.SummaryItem.SolutionGUID;
            int imagetype = imagesList[pageIndex].Type;
            Texture2D tex = null;
            if (insetsTextureList[imagesList[pageIndex].ImageURL] != null)
            {
                tex = insetsTextureList[imagesList[pageIndex].ImageURL];
            }
            LoadSolutionImagePanel panel = UIManger.Instance.OpenPanel<LoadSolutionImagePanel>();
            panel.Open();
            panel.ViewFullImage(url, imageRoomGuid, solutionGuid, imageGuid, imagetype, tex);
        }
    }

    void ButtonState(bool left, bool right)
    {
        leftBtn.gameObject.SetActive(left);
        rightBtn.gameObject.SetActive(right);

    }

    public override void Close()
    {

        // Resets what Initialize and Open built; the row pool itself is kept for reuse.
        base.Close();

        if (insetsTextureList.Count > 0 && insetsTextureList != null)
        {
            insetsTextureList.Clear();
        }

        if (loadedSmallImage.Count > 0)
        {
            foreach (string s in loadedSmallImage)
            {
                UnityDownloadTexture.unityDownloadTexture.clearTextureByURL(s);
            }
            loadedSmallImage.Clear();
        }
        // Runs after the cache references are dropped, so the released textures can be unloaded.
        Resources.UnloadUnusedAssets();
        // pageIndex is reset through the field, so the image and counter are not redrawn until the
        // next Initialize.
        pageIndex = 0;
        StopAllCoroutines();
        editorState = false;
        editOrSaveGame.SetActive(false);
        TempIndex = 0;
        PageCount = 0;
        if (_nodeList != null)
        {
            foreach (var p in _nodeList)
            {
                p.item.SetActive(false);
            }

        }
    }
    bool CreatePool(int count)
    {
        // Without a prefab this returns false and Open fills no rows.
        if (furPrefab == null)
        {
            return false;
        }
        if (_nodeList == null)
        {
            _nodeList = new List<ProductNode>();
        }
        // Rows are added only from the current pool size up to count, so the pool never shrinks;
        // with 3 existing rows and 5 requested, rows 3 and 4 are added.
        for (int i = _nodeList.Count; i < count; i++)
        {

            GameObject go = Instantiate(furPrefab);

            go.name = i.ToString();
            go.transform.localEulerAngles = Vector3.zero;
            go.transform.localScale = Vector3.one;
            // Parenting with worldPositionStays false keeps the zeroed rotation and unit scale
            // local to the list parent.
            go.transform.SetParent(parent, false);
            ProductNode temp = new ProductNode();
            temp.item = go;
            // The prefab needs children named TopText, Text and Image; if one is missing, Find
            // returns null and GetComponent throws.
            temp.topText = go.transform.Find("TopText").GetComponent<Text>();
            temp.infoText = go.transform.Find("Text").GetComponent<Text>();
            temp.image = go.transform.Find("Image").GetComponent<Image>();
            _nodeList.Add(temp);

        }
        // Every row, new or old, is hidden so callers activate only the rows they fill.
        for (int i = 0; i < _nodeList.Count; i++)
        {
            _nodeList[i].item.SetActive(false);
        }
        return true;
    }

    /// <summary>
    /// Holds one pooled row and the three child components that Open fills.
    /// </summary>
    public class ProductNode
    {

        public GameObject item;

        public Image image;

        public Text topText;

        public Text infoText;

    }
}
