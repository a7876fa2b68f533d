/*
 * Covers saving a design together with a client, picking or creating a client, and the solution
 * details panel. Each test sets up a Scene and drives it with commands, then checks the outcome
 * against the server as well as the UI. Detail and Client call the controller with a callback and
 * run the headless player until idle, so the callback has filled the local before it is returned;
 * if the callback never runs, or no client has the given name, they return null. Tests change
 * shared statics such as ShareMethods.currentProgramData, ZFTools.IsVip and the PCController
 * flags, and later steps depend on those values.
 */
using System;
using System.Linq;
using UnityEngine;
using Xunit;

/// <summary>Jobs 16, 17, 19: save with client, pick or create a client, solution details.</summary>
public class DesignClientTests
{
    const string Form = "Canvas/SaveClientSolutionPanel";
    const string Area = Form + "/hidePanel";
    const string Clients = "Canvas/SelectCutomerPanel";
    const string Details = "Canvas/ViewSolutionsDetailsPanel";

    /// <summary>
    /// Without RunUntilIdle the method would return before the callback runs and always give null.
    /// </summary>
    static GetHouseLayoutSolutionDetailReponseData Detail(int id)
    {
        GetHouseLayoutSolutionDetailReponseData detail = null;
        PCController.pcController.personGetSolutionDetail(id, (ok, d) => detail = d.Result);
        HeadlessPlayer.RunUntilIdle();
        return detail;
    }

    static ClientsResponseData Client(string name)
    {
        ClientsResponseData client = null;
        // Matches on Name alone, so tests make each name unique to be sure they find the client
        // they just created.
        PCController.pcController.personGetClients(ZFTools.GetCustomerID(), (ok, d) => client = d.Result.Find(c => c.Name == name));
        HeadlessPlayer.RunUntilIdle();
        return client;
    }

    static ViewSolutionsDetailsPanel OpenDetails(GetHouseLayoutSolutionDetailReponseData detail)
    {
        // Initialize must come before Open; the final run lets the panel finish loading its images
        // and products before callers check it.
        var panel = UIManger.Instance.OpenPanel<ViewSolutionsDetailsPanel>();
        panel.Initialize(detail, detail.ID, true);
        panel.Open();
        HeadlessPlayer.RunUntilIdle();
        return panel;
    }

    [Fact]
    public void TopBarSaveNeedsATitleThenKeepsDesignClientAndMainPicture()
    {
        // The design opened as a new copy, so saving leaves the shipped one as it is.
        Scene scene = new Scene().OpenDesign(1);
        // With the canvas at half scale, the check on the next line proves that list items keep a
        // local scale of 1.
        GameObject.Find("Canvas").transform.localScale = new Vector3(0.5f, 0.5f, 1);
        scene.Do("click Canvas/TopOpratePanel/saveBtn");
        Assert.Contains("effectInput [input \"阳光花园两居室\"]", scene.Do("show " + Form));
        Assert.Equal(1f, GameObject.Find(Form + "/scrollView/Content/1").transform.localScale.x);
        // Typing nothing clears the title, so saving is refused and currentProgramData.id stays 0.
        scene.Do("type " + Form + "/titleInput ");
        scene.Do("click " + Form + "/saveBtn");
        Assert.Contains("请输入客户称谓", scene.Do("show Canvas/AlertGlobalTipPanel"));
        Assert.Equal(0, ShareMethods.currentProgramData.id);

        // The first six hex digits of a new Guid keep the client name unique across runs.
        string name = "客户" + Guid.NewGuid().ToString("N")[..6];
        scene.Do("type " + Form + "/titleInput " + name);
        scene.Do("type " + Form + "/effectInput 新效果图");
        // Clicking picture 1 marks it "主图", which is why the saved isMainPhoto flags read false,
        // true, false.
        scene.Do("click " + Form + "/scrollView/Content/1");
        Assert.Contains("主图", scene.Do("show " + Form + "/scrollView/Content/1"));
        scene.Do("click " + Form + "/saveBtn");
        Assert.Contains("保存成功", scene.Do("show Canvas/AlertGlobalTipPanel"));
        Assert.DoesNotContain("SaveClientSolutionPanel", scene.Do("show Canvas"));

        HouseLayoutSolutionDto saved = Detail(ShareMethods.currentProgramData.id).Solution;
        Assert.Equal("新效果图", saved.name);
        Assert.Equal(new[] { false, true, false }, saved.solutionTextures.Select(t => t.isMainPhoto));
        ClientsResponseData client = Client(name);
        // The region and house type come from the form's own defaults, since this test never
        // changes them.
        Assert.Equal("广东省 深圳市 南山区 二居", client.Provience + " " + client.City + " " + client.Country + " " + client.HouseType);
    }

    [Fact]
    public void MenuSaveExpandsKeepsRegionPicksAndCancelLeavesOnlyWithTheDesign()
    {
        Scene scene = new Scene().OpenDesign();
        ShareMethods.is3D = true;
        scene.Do("click Canvas/RightBottomPanel/menuBtn");
        scene.Do("click Canvas/RightBottomPanel/menu3dPanel/saveBtn");
        // The size is taken before expanding so the test can check that collapsing restores it
        // exactly.
        RectTransform list = GameObject.Find(Form + "/scrollView").GetComponent<RectTransform>();
        Vector2 size = list.sizeDelta;
        scene.Do("click " + Form + "/expandBtn");
        string area = scene.Do("show " + Area);
        Assert.Matches("二居(.|\n)*阳光花园(.|\n)*广东省(.|\n)*深圳市(.|\n)*南山区", area);
        Assert.Equal(815, list.sizeDelta.y);

        // pick selects a dropdown option by index; picking the province and then the city changes
        // all three region fields.
        scene.Do("pick " + Area + "/province 2");
        scene.Do("pick " + Area + "/city 1");
        Assert.Matches("浙江省(.|\n)*宁波市(.|\n)*海曙区", scene.Do("show " + Area));

        // A second press collapses the area again, hides hidePanel and brings back the "更多 +"
        // label.
        scene.Do("click " + Form + "/expandBtn");
        Assert.Contains("更多 +", scene.Do("show " + Form));
        Assert.DoesNotContain("hidePanel", scene.Do("show " + Form));
        Assert.Equal(size, list.sizeDelta);

        // Saving from the menu: cancel only closes.
        PCController.isDesignBtnClick = true;
        Assert.DoesNotContain("LoadScene", scene.Do("click " + Form + "/cancleBtn"));
        Assert.DoesNotContain("SaveClientSolutionPanel", scene.Do("show Canvas"));

        // Saving on leaving the design: cancel leaves.
        scene.Do("click Canvas/RightBottomPanel/menuBtn");
        scene.Do("click Canvas/RightBottomPanel/menu3dPanel/saveBtn");
        // With saveStatus 0 the cancel button loads Scene_Personal and clears isDesignBtnClick.
        PCController.saveStatus = 0;
        Assert.Contains("LoadScene Scene_Personal", scene.Do("click " + Form + "/cancleBtn"));
        Assert.False(PCController.isDesignBtnClick);
    }

    [Fact]
    public void PickedClientFillsFormAndANewClientNeedsANameThenJoinsTheList()
    {
        Scene scene = new Scene().OpenDesign();
        scene.Do("click Canvas/TopOpratePanel/saveBtn");
        scene.Do("click " + Form + "/oldClientsBtn");
        Assert.Contains("李女士 13900000002", scene.Do("show " + Clients));
        // Client list rows are named by client GUID, so a row is clicked by its GUID.
        scene.Do("click " + Clients + "/list/d0a4f6c8-1e2b-4c3d-8e9f-5a6b7c8d9e02");
        Assert.Matches("\"李女士\"(.|\n)*\"李娜\"(.|\n)*\"13900000002\"", scene.Do("show " + Form));

        const string Create = "Canvas/CreateDesignCustomerPanel";
        scene.Do("click " + Form + "/oldClientsBtn");
        scene.Do("click " + Clients + "/createBtn");
        // Confirming with an empty name is refused with an alert.
        scene.Do("click " + Create + "/ConfirmBtn");
        Assert.Contains("客户称谓不能为空", scene.Do("show Canvas/AlertGlobalTipPanel"));

        string name = "新客户" + Guid.NewGuid().ToString("N")[..6];
        scene.Do("type " + Create + "/NameInput " + name);
        scene.Do("type " + Create + "/PhoneInput 13600000004");
        scene.Do("pick " + Create + "/CustomerTypeList 1");
        scene.Do("click " + Create + "/ConfirmBtn");
        Assert.Contains("创建成功", scene.Do("show Canvas/AlertGlobalTipPanel"));
        Assert.DoesNotContain("CreateDesignCustomerPanel", scene.Do("show Canvas"));
        Assert.Contains(name + " 13600000004", scene.Do("show " + Clients + "/list"));
        // The GUID comes from the server's client list, which proves the new client was stored
        // there before it is picked into the form.
        scene.Do("click " + Clients + "/list/" + Client(name).GUID);
        Assert.Contains("titleInput [input \"" + name + "\"]", scene.Do("show " + Form));
    }

    [Fact]
    public void DetailsPageImagesListProductsAndKeepTheFavouriteOnTheServer()
    {
        Scene scene = new Scene();
        // As in the save test, the half-scaled canvas checks that product items keep a local scale
        // of 1.
        GameObject.Find("Canvas").transform.localScale = new Vector3(0.5f, 0.5f, 1);
        var detail = Detail(501);
        OpenDetails(detail);
        Assert.Equal(1f, GameObject.Find(Details + "/products/Content/0").transform.localScale.x);
        string page = scene.Do("show " + Details);
        // Solution 501 has three images; the left button is hidden on the first and the right
        // button on the last.
        Assert.Contains("pageText \"1/3\"", page);
        Assert.Contains("solutionImage [texture 800x600]", page);
        Assert.DoesNotContain("leftBtn", page);
        Assert.Contains("TopText \"[1001]布艺三人沙发\"", page);
        Assert.Contains("Text \"1004-10041-布艺单人沙发 数量2\"", page);

        scene.Do("click " + Details + "/rightBtn");
        scene.Do("click " + Details + "/rightBtn");
        page = scene.Do("show " + Details);
        Assert.Contains("pageText \"3/3\"", page);
        Assert.DoesNotContain("rightBtn", page);
        scene.Do("click " + Details + "/leftBtn");
        Assert.Contains("pageText \"2/3\"", scene.Do("show " + Details));

        // Toggles twice so the server ends with the favourite state it started with, and reads it
        // back fresh after each click.
        bool was = detail.IsCustomerFavourite;
        foreach (bool now in new[] { !was, was })
        {
            scene.Do("click " + Details + "/favrioutnBtn");
            Assert.Contains(now ? "[image favriout" : "[image unFavriout", scene.Do("show " + Details + "/favrioutnBtn"));
            Assert.Equal(now, Detail(501).IsCustomerFavourite);
        }

        // Refused by the server: icon and state stay.
        var unknown = Detail(501);
        // Only the GUID is changed, so the server refuses the toggle while the panel shows the
        // same solution.
        unknown.GUID = "no-such-solution";
        var panel = OpenDetails(unknown);
        scene.Do("click " + Details + "/favrioutnBtn");
        Assert.Contains(was ? "[image favriout" : "[image unFavriout", scene.Do("show " + Details + "/favrioutnBtn"));
        Assert.Equal(was, panel.FavrioutState);
    }

    [Fact]
    public void DetailsShowFullImageAndOpenTheDesignOnlyForVip()
    {
        Scene scene = new Scene();
        OpenDetails(Detail(501));
        scene.Do("click " + Details + "/rightBtn");
        scene.Do("click " + Details + "/solutionImage/showImageBtn");
        Assert.Contains("image [texture 2048x1536]", scene.Do("show Canvas/LoadSolutionImagePanel"));
        scene.Do("click Canvas/LoadSolutionImagePanel/closeBtn");

        // Without VIP, to3DBtn opens VipPanel and does not show the edit and save-as choices.
        scene.Do("click " + Details + "/to3DBtn");
        Assert.Contains("VipPanel", scene.Do("show Canvas"));
        Assert.DoesNotContain("editOrSaveGame", scene.Do("show " + Details));

        ZFTools.IsVip = true;
        scene.Do("click " + Details + "/to3DBtn");
        // Edit opens solution 501 itself, keeping its id and GUID, and closes the details panel.
        scene.Do("click " + Details + "/editOrSaveGame/editorBtn");
        Assert.Equal(501, ShareMethods.currentProgramData.id);
        Assert.Equal("6e8d1f20-3b4c-4d5e-8f70-a1b2c3d4e5f6", ShareMethods.currentProgramData.gUID);
        Assert.DoesNotContain("ViewSolutionsDetailsPanel", scene.Do("show Canvas"));

        OpenDetails(Detail(501));
        scene.Do("click " + Details + "/to3DBtn");
        // Save-as opens a copy: id 0 and a new GUID.
        scene.Do("click " + Details + "/editOrSaveGame/saveAsBtn");
        Assert.Equal(0, ShareMethods.currentProgramData.id);
        Assert.NotEqual("6e8d1f20-3b4c-4d5e-8f70-a1b2c3d4e5f6", ShareMethods.currentProgramData.gUID);
    }
}
