/*
 * Drives the catalogue's left menu in a headless Scene through text commands ("click", "show",
 * "type", "scroll") and checks the text dump each command returns. xUnit builds a new instance for
 * each test, so the constructor gives every test a fresh Scene. Some tests also look past the UI:
 * Count queries the local SQLite database, and others touch the cached client menu file or a logo
 * file and then remove it. The menu paths are built by joining the constant panel roots with child
 * names or child indexes.
 */
using System.IO;
using System.Linq;
using System.Text.RegularExpressions;
using LitJson;
using Microsoft.Data.Sqlite;
using UnityEngine;
using Xunit;

public class CatalogueTests
{
    /// <summary>
    /// The level-one menu list; its entries are addressed by child index, as in Menu + "/1".
    /// </summary>
    const string Menu = "Canvas/LeftMenuManger/level1/Viewport/Content";
    /// <summary>
    /// Ends with a slash so child names can be appended directly.
    /// </summary>
    const string P = "Canvas/LeftMenuManger/twoOrThreePanel/";
    const string Items = P + "showItem/list/Content/products";
    const string Goto = P + "pagePanel/gotoPanel/";
    /// <summary>
    /// Replaced inside a test when a restart has to be simulated.
    /// </summary>
    Scene scene;

    public CatalogueTests()
    {
        scene = new Scene();
    }

    /// <summary>
    /// Both helpers return the Scene's text reply; Show's reply is a dump of the subtree at the
    /// path, which the assertions search with Contains and Matches.
    /// </summary>
    string Click(string path) { return scene.Do("click " + path); }
    string Show(string path) { return scene.Do("show " + path); }
    /// <summary>
    /// Reads the paging label, which the assertions expect in the form "current/total页".
    /// </summary>
    string Page() { return Show(P + "pagePanel/pageText"); }

    /// <summary>
    /// Opens a new connection for each call and casts the scalar to long, which matches what SQLite
    /// returns for COUNT(*); a query that yields null or a non-integer would throw here.
    /// </summary>
    static long Count(string sql)
    {
        using (SqliteConnection conn = new SqliteConnection("Data Source=" + PCDatabase.pcDatabase.dbPath))
        {
            conn.Open();
            SqliteCommand cmd = conn.CreateCommand();
            cmd.CommandText = sql;
            return (long)cmd.ExecuteScalar();
        }
    }

    [Fact]
    public void MenuComesFromTheServerIsCachedAndARestartReadsTheCache()
    {
        // Removing the cache first means the next Scene has to fetch the menu from the server and
        // write the cache itself.
        File.Delete(PCController.clientMenuPath);
        try
        {
            // Reading the file on the next line throws if this startup did not write the cache.
            scene = new Scene();
            JsonData cache = JsonMapper.ToObject(File.ReadAllText(PCController.clientMenuPath));
            // Renames entry 1 of Result, so the title can only appear if the menu was read from
            // the edited file.
            cache["Result"][1]["Title"] = "缓存家具";
            File.WriteAllText(PCController.clientMenuPath, cache.ToJson());
            // The second Scene stands for a restart: the edited title proves the menu came from
            // the cache and not from the server.
            scene = new Scene();
            Assert.Contains("\"缓存家具\"", Show(Menu));
        }
        finally
        {
            // Runs even when an assertion fails, so later tests start without a cache and fetch a
            // fresh menu.
            File.Delete(PCController.clientMenuPath);
        }
    }

    [Fact]
    public void MenuHonoursTheViewScopeAndOpensLevelsTwoAndThree()
    {
        string menu = Show(Menu);
        Assert.Contains("\"户型\"", menu);
        Assert.DoesNotContain("灯具", menu);
        Assert.DoesNotContain("旧版素材", menu);
        Assert.DoesNotContain("拼花", menu);
        // Reloads the menu for the 3D view, which brings in the light entry and drops the
        // floor-plan entry hidden or shown above.
        UIBaseManger.GetWindow<LeftMenuManger>().change2D3DViewReloadMenu(true);
        menu = Show(Menu);
        Assert.Contains("[image menu-light-96x96 96x96]", menu);
        Assert.DoesNotContain("户型", menu);

        Click(Menu + "/1");
        // "(.|\n)*" lets the pattern cross line breaks, since "." alone does not match them; the
        // pattern also checks the order of the entries.
        Assert.Matches("客厅(.|\n)*卧室(.|\n)*餐厅", Show(P + "level2"));
        Click(P + "level2/Viewport/Content/0");
        Assert.Matches("沙发(.|\n)*茶几", Show(P + "threePanel"));
    }

    [Fact]
    public void AMenuItemListsTenAPageWithThumbnailLogoAndMultiMaterialAndSavesThem()
    {
        // The logo is put at GeneralPath/Logos/1/1.png before the list opens, so it is present
        // when the products are listed.
        string logo = Path.Combine(ZFTools.GeneralPath, "Logos", "1", "1.png");
        Directory.CreateDirectory(Path.GetDirectoryName(logo));
        WWW png = new WWW(PCController.Settings.ServerUrl + "/images/logo-200x40.png");
        // Lets the WWW download finish before png.bytes is read.
        HeadlessPlayer.RunUntilIdle();
        File.WriteAllBytes(logo, png.bytes);
        Click(Menu + "/1");
        Click(P + "level2/Viewport/Content/1");
        string list = Show(Items);
        // Deleted as soon as the list is captured; the later Show of item 2 still reports the
        // logo, so it was loaded when the list was built.
        File.Delete(logo);
        // Counts lines made of exactly two spaces and a number, which are the child-index lines at
        // the first level of the dump.
        Assert.Equal(12, Regex.Matches(list, "^  \\d+$", RegexOptions.Multiline).Count);
        Assert.Contains("[image product1211-200x200 200x200]\n    Text \"1211/衣帽架\"", list);
        Assert.Matches("\"1201/双人床\"(.|\n)*miniTxt \"多材质\"", list);
        Assert.Contains("logo [image 1 200x40]", Show(Items + "/2"));
        Assert.DoesNotContain("logo", Show(Items + "/1"));
        // Listing a product also stores it in the local Product table.
        Assert.Equal(1, Count("SELECT COUNT(*) FROM Product WHERE ID = 1211 AND Name = '衣帽架'"));
        Assert.Contains("1/2页", Page());
        Click(P + "pagePanel/nextBtn");
        Assert.Contains("2/2页", Page());
        Click(P + "pagePanel/preBtn");
        Assert.Contains("1/2页", Page());
    }

    /// <summary>
    /// The three steps must run in this order: gotoBtn opens the goto panel that holds the input
    /// field and the confirm button.
    /// </summary>
    void GotoPage(string page)
    {
        Click(P + "pagePanel/gotoBtn");
        scene.Do("type " + Goto + "gotoInput " + page);
        Click(Goto + "sureGotoBtn");
    }

    [Fact]
    public void GotoAlertsAWrongPageAndGotoAndScrollingLoadTheLaterPages()
    {
        Click(Menu + "/0");
        Click(P + "showItem/searchBtn");
        // Takes the total page count from the label; at least three pages are needed so that pages
        // - 1 and pages are both beyond page 2.
        int pages = int.Parse(Regex.Match(Page(), "1/(\\d+)页").Groups[1].Value);
        Assert.True(pages >= 3);
        // One page past the last is out of range, so the global tip panel shows an alert.
        GotoPage((pages + 1).ToString());
        Assert.Contains("请输入正确页码", Show("Canvas/AlertGlobalTipPanel"));
        GotoPage((pages - 1).ToString());
        Assert.Contains((pages - 1) + "/" + pages + "页", Page());

        // Clicking search again resets the list to page 1 before each part of the test.
        Click(P + "showItem/searchBtn");
        GotoPage(pages.ToString());
        Assert.Contains(pages + "/" + pages + "页", Page());
        string[] names = Regex.Matches(Show(Items), "Text \"(.*)\"").Select(m => m.Groups[1].Value).ToArray();
        // Jumping to the last page loads every page before it as well. With pages = 3, more than
        // 20 names must be listed, and the Distinct check proves that no page was loaded twice.
        Assert.True(names.Length > (pages - 1) * 10);
        Assert.Equal(names.Length, names.Distinct().Count());

        Click(P + "showItem/searchBtn");
        // After scrolling, the label reads page 2 and child 21 exists, so more than two pages of
        // ten are listed.
        scene.Do("scroll " + P + "showItem/list 770");
        Assert.Contains("2/" + pages + "页", Page());
        Assert.Contains("Text \"", Show(Items + "/21"));
    }

    [Fact]
    public void SearchListsTheMatchesAndSaysWhenNothingMatches()
    {
        Click(Menu + "/0");
        foreach (string name in new[] { "沙发", "没有这个产品" })
        {
            scene.Do("type " + P + "showItem/searchInput " + name);
            Click(P + "showItem/searchBtn");
            string found = Show(P + "showItem");
            // The first term is expected to match six products; the second matches none and must
            // show "目前暂无数据" instead.
            bool none = name != "沙发";
            Assert.Equal(none ? 0 : 6, Regex.Matches(found, "Text \"\\d+/").Count);
            Assert.Equal(none, found.Contains("目前暂无数据"));
        }
    }

    [Fact]
    public void FavouritesListSingleItemsAndSetsAndSaveTheSetDetails()
    {
        // Entry 6 opens favourites: only the single-item tab is listed, and it shows no
        // multi-material marker.
        Click(Menu + "/6");
        string list = Show(Items);
        Assert.Contains("\"1001/布艺三人沙发\"", list);
        Assert.DoesNotContain("1002/", list);
        Assert.DoesNotContain("多材质", list);

        // The set tab lists set images and stores the set's three products in
        // FavoriteGroupProduct.
        Click(P + "showItem/favrioutGamePanel/favrioutGroBtn");
        list = Show(Items);
        Assert.Contains("[image group-living-145x144 145x144]", list);
        Assert.DoesNotContain("1001/", list);
        Assert.Equal(3, Count("SELECT COUNT(*) FROM FavoriteGroupProduct WHERE GroupGUID = 'b71c5e02-4a3d-4f1e-9c8b-2d6e0f1a3b01'"));
        Click(P + "showItem/favrioutGamePanel/favrioutProBtn");
        Assert.Contains("\"1001/布艺三人沙发\"", Show(Items));
    }

    [Fact]
    public void MyProductsListTheCustomersOwnProducts()
    {
        // Entry 7 lists only the customer's own products and has no filter button; switching to
        // entry 4 replaces the list.
        Click(Menu + "/7");
        string shown = Show(P + "showItem");
        Assert.Contains("\"8001/定制电视柜\"", shown);
        Assert.DoesNotContain("1001/", shown);
        Assert.DoesNotContain("filtBtn", shown);
        Click(Menu + "/4");
        shown = Show(Items);
        Assert.Contains("\"4001/地台\"", shown);
        Assert.DoesNotContain("8001/", shown);
    }

    [Fact]
    public void FiltersApplyShowTagsResetAndAreKeptOnlyForTheirMenu()
    {
        string filters = P + "filterPanel/filters/Content";
        Click(Menu + "/1");
        Click(P + "level2/Viewport/Content/0");
        Click(P + "threePanel/Content/0");
        Click(P + "showItem/filtBtn");
        // The expected filter groups in their shown order, each starting with an "全部" option.
        Assert.Equal("材质 全部 布艺 皮革 实木 风格 全部 现代 欧式 中式 类别 全部 单人 三人 转角",
            string.Join(" ", Regex.Matches(Show(filters), "\"(.*)\"").Select(m => m.Groups[1].Value)));
        // Option 1 of the first filter group is the one that later appears as the "布艺" tag.
        Click(filters + "/FilterContent(Clone)/1");
        Click(P + "filterPanel/sureBtn");
        string list = Show(P + "showItem");
        Assert.Matches("filterTags\n +布艺\n", list);
        Assert.Contains("\"1001/布艺三人沙发\"", list);
        Assert.DoesNotContain("皮革三人沙发", list);

        // Clicking the same level-three entry again keeps the filter, while entry 1 shows an
        // unfiltered list without the tag.
        Click(P + "threePanel/Content/0");
        Assert.DoesNotContain("皮革三人沙发", Show(Items));
        Click(P + "threePanel/Content/1");
        list = Show(P + "showItem");
        Assert.DoesNotContain("布艺", list);
        Assert.Contains("\"1101/实木茶几\"", list);

        // A filter is applied and then reset, so both sofas come back and no tag remains.
        Click(P + "threePanel/Content/0");
        Click(P + "showItem/filtBtn");
        Click(filters + "/FilterContent(Clone)/2");
        Click(P + "filterPanel/sureBtn");
        Click(P + "showItem/filtBtn");
        Click(P + "filterPanel/resetBtn");
        Click(P + "filterPanel/sureBtn");
        list = Show(P + "showItem");
        Assert.Contains("皮革三人沙发", list);
        Assert.Contains("布艺三人沙发", list);
        Assert.DoesNotMatch("filterTags\n +皮革", list);

        // A filter that nothing matches says so.
        Click(P + "level2/Viewport/Content/1");
        Click(P + "showItem/filtBtn");
        Click(filters + "/FilterContent(Clone)/4");
        Click(P + "filterPanel/sureBtn");
        list = Show(P + "showItem");
        Assert.DoesNotMatch("Text \"\\d+/", list);
        Assert.Contains("RecordText \"目前暂无数据\"", list);
    }

    [Fact]
    public void BackLeavesTheDesignWithTheExitFlag()
    {
        // The temporary file is created so the test can check that leaving the design removes it.
        File.WriteAllText(PCController.pcController.pcTemporaryPath, "{}");
        Assert.Contains("LoadScene Scene_Personal", Click("Canvas/LeftMenuManger/backBtn"));
        // Last returns the most recent value sent to the outer app under the given message name.
        Assert.Equal("1", UnityToPC.unityToPC.Last("ClickHomepageLeave3D"));
        Assert.False(File.Exists(PCController.pcController.pcTemporaryPath));
    }
}
