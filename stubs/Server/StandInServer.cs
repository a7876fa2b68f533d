// Stand-in for the backend server: answers every PCController person… call over HTTP, computed from data/*.json and the request.
using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Net;
using System.Text;
using System.Text.Encodings.Web;
using System.Text.Json;
using System.Text.Json.Nodes;
using System.Text.RegularExpressions;
using System.Threading;

/// <summary>
/// POST /&lt;method&gt; with a JSON request answers {IsOperationSuccess, ErrorMessage, Result}.
/// GET /images/&lt;name&gt;-&lt;w&gt;x&lt;h&gt;.png answers a blank PNG of that size.
/// Clients, saved designs, renders and favourites are kept in memory.
/// </summary>
public class StandInServer
{
    static readonly JsonSerializerOptions jsonOptions = new JsonSerializerOptions { Encoder = JavaScriptEncoder.UnsafeRelaxedJsonEscaping };
    readonly HttpListener listener = new HttpListener();
    readonly object gate = new object();
    readonly List<JsonObject> renders = new List<JsonObject>();
    readonly string baseUrl;
    readonly JsonObject customer;
    readonly JsonArray menus, renderTypes;
    readonly List<JsonObject> products, groups, clients, designs;

    /// <summary>Data from data/*.json next to the program.</summary>
    public static StandInServer Start(int port)
    {
        return new StandInServer(port);
    }

    StandInServer(int port)
    {
        string dir = Path.Combine(AppContext.BaseDirectory, "data");
        JsonNode Load(string name) { return JsonNode.Parse(File.ReadAllText(Path.Combine(dir, name + ".json"))); }
        List<JsonObject> Objects(string name) { return Load(name).AsArray().Select(n => n.AsObject()).ToList(); }
        customer = Load("customer").AsObject();
        menus = Load("menus").AsArray();
        renderTypes = Load("renderTypes").AsArray();
        products = Objects("products");
        groups = Objects("groups");
        clients = Objects("clients");
        designs = Objects("solutions");
        foreach (JsonNode menu in menus) CompleteMenu(menu.AsObject(), 0);
        foreach (JsonObject p in products)
        {
            p["ButtonImageUrl"] ??= "/images/product" + p["ID"] + "-200x200.png";
            p["SmallImageURL"] ??= "/images/product" + p["ID"] + "-120x120.png";
        }

        baseUrl = "http://127.0.0.1:" + port;
        listener.Prefixes.Add(baseUrl + "/");
        listener.Start();
        new Thread(Loop) { IsBackground = true }.Start();
    }

    public void Stop()
    {
        listener.Close();
    }

    /// <summary>Level is the depth (column), ProcessType 1 when there are submenus; missing lists are empty.</summary>
    static void CompleteMenu(JsonObject menu, int level)
    {
        menu["Level"] = level;
        menu["SubMenus"] ??= new JsonArray();
        menu["Filters"] ??= new JsonObject();
        foreach (string list in new[] { "Materials", "Styles", "ProductExtraData" }) menu["Filters"][list] ??= new JsonArray();
        menu["ProcessType"] = menu["SubMenus"].AsArray().Count > 0 ? 1 : 0;
        foreach (JsonNode sub in menu["SubMenus"].AsArray()) CompleteMenu(sub.AsObject(), level + 1);
    }

    void Loop()
    {
        while (listener.IsListening)
        {
            HttpListenerContext context;
            try { context = listener.GetContext(); }
            catch (Exception) { return; }
            ThreadPool.QueueUserWorkItem(_ => Handle(context));
        }
    }

    void Handle(HttpListenerContext context)
    {
        string path = context.Request.Url.AbsolutePath.Trim('/');
        string type = "application/json; charset=utf-8";
        byte[] body;
        try
        {
            if (path.StartsWith("images/"))
            {
                body = Png(path.Substring(7));
                type = "image/png";
            }
            else
            {
                JsonObject request = JsonNode.Parse(context.Request.InputStream).AsObject();
                JsonObject answer;
                lock (gate) answer = Answer(path, request);
                // Image paths in the data are relative to this server.
                body = answer == null ? null : Encoding.UTF8.GetBytes(answer.ToJsonString(jsonOptions).Replace("\"/images/", "\"" + baseUrl + "/images/"));
            }
            context.Response.StatusCode = body == null ? 404 : 200;
        }
        catch (Exception e)
        {
            context.Response.StatusCode = 500;
            body = Encoding.UTF8.GetBytes(e.Message);
        }
        body ??= Encoding.UTF8.GetBytes("Not found: " + path);
        context.Response.ContentType = type;
        context.Response.ContentLength64 = body.Length;
        context.Response.OutputStream.Write(body, 0, body.Length);
        context.Response.Close();
    }

    static JsonObject Ok(JsonNode result)
    {
        return new JsonObject { ["IsOperationSuccess"] = true, ["ErrorMessage"] = "", ["Result"] = result?.DeepClone() };
    }

    static JsonObject Fail(string message)
    {
        return new JsonObject { ["IsOperationSuccess"] = false, ["ErrorMessage"] = message };
    }

    static double Num(JsonNode node) { return node == null ? 0 : double.Parse(node.ToJsonString().Trim('"'), CultureInfo.InvariantCulture); }
    static int Int(JsonNode node) { return (int)Num(node); }
    static string Str(JsonNode node) { return node == null ? "" : node.GetValue<string>(); }
    static string Now() { return DateTime.Now.ToString("yyyy-MM-dd HH:mm:ss"); }

    JsonObject Answer(string method, JsonObject q)
    {
        if (method != "personRenderHousePanorama" && Int(q["CustomerID"]) != Int(customer["CustomerID"]))
        {
            return Fail("客户不存在");
        }
        switch (method)
        {
            case "personGetClientMenuMataData": return Ok(menus);
            case "personGetProducts": return Ok(ProductPage(FindProducts(q), q));
            case "personGetCustomerMiniProducts": return Ok(ProductPage(products.Where(p => Int(p["OwnerCustomerID"]) == Int(q["CustomerID"])), q));
            case "personFavriouAllGroups":
                return Ok(new JsonObject
                {
                    ["RecordCount"] = groups.Count,
                    ["FavoriateGroups"] = new JsonArray(PageOf(groups, q).Select(g => (JsonNode)new JsonObject
                    { ["GUID"] = g["GUID"].DeepClone(), ["Name"] = g["Name"].DeepClone(), ["ImageUrl"] = g["ImageUrl"].DeepClone() }).ToArray())
                });
            case "personGroupsDetail": return Ok(groups.First(g => Str(g["GUID"]) == Str(q["GUID"])));
            case "personGetRenderCoin": return Ok(customer["RenderCoin"]);
            case "personGetVipStatus": return Ok(customer["IsVip"]);
            case "personnGetRenderType": return Ok(renderTypes);
            case "personSubmitRender": return SubmitRender(q);
            case "personGetRenderingStatus": return RenderStatus(q);
            case "personRenderHousePanorama": return SharePanorama(q);
            case "personGetClients": return Ok(new JsonArray(clients.Select(c => c.DeepClone()).ToArray()));
            case "personCreateCustomer": return CreateClient(q);
            case "saveHouseLayoutSolution": return SaveDesign(q);
            case "personGetSolutionDetail":
                JsonObject design = designs.FirstOrDefault(d => Int(d["id"]) == Int(q["SolutionID"]));
                return design == null ? Fail("方案不存在") : Ok(Detail(design));
            case "personSetSolutionFavorite": return SetFavorite(q);
        }
        return null;
    }

    #region 产品
    static IEnumerable<JsonObject> PageOf(IEnumerable<JsonObject> list, JsonObject q)
    {
        int size = Int(q["PageSize"]);
        return list.Skip((Int(q["PageIndex"]) - 1) * size).Take(size);
    }

    static JsonObject ProductPage(IEnumerable<JsonObject> found, JsonObject q)
    {
        return new JsonObject { ["RecordCount"] = found.Count(), ["Products"] = new JsonArray(PageOf(found, q).Select(p => p.DeepClone()).ToArray()) };
    }

    /// <summary>Catalogue products by menu, search key (ID or part of the name), price, material, style, extra values and favourites.</summary>
    IEnumerable<JsonObject> FindProducts(JsonObject q)
    {
        IEnumerable<JsonObject> list = products.Where(p => p["OwnerCustomerID"] == null);
        if (q["ClientMenuID"] != null)
        {
            int menuID = Int(q["ClientMenuID"]);
            list = list.Where(p => p["ClientMenuIDs"].AsArray().Any(id => Int(id) == menuID));
        }
        string key = Str(q["SearchKey"]).Trim();
        if (key.Length > 0)
        {
            list = list.Where(p => p["ID"].ToString() == key || Str(p["Name"]).Contains(key));
        }
        list = list.Where(p => Num(p["Price"]) >= Num(q["FromPrice"]) && Num(p["Price"]) <= Num(q["ToPrice"]));
        string material = Str(q["Meterial"]), style = Str(q["Style"]);
        if (material.Length > 0) list = list.Where(p => Str(p["Material"]) == material);
        if (style.Length > 0) list = list.Where(p => Str(p["Style"]) == style);
        foreach (JsonNode extra in q["ProdutExtraValues"]?.AsArray() ?? new JsonArray())
        {
            int conf = Int(extra["ExtraConfID"]);
            List<string> values = extra["Values"].AsArray().Select(v => Str(v)).ToList();
            list = list.Where(p => p["ExtraValues"]?.AsArray().Any(e => Int(e["ExtraConfID"]) == conf
                && e["Values"].AsArray().Any(v => values.Contains(Str(v)))) == true);
        }
        if ((bool)q["IsOlnyCustomerFavorite"])
        {
            list = list.Where(p => customer["FavoriteProductIDs"].AsArray().Any(id => Int(id) == Int(p["ID"])));
        }
        return (bool)q["IsDescending"] ? list.OrderByDescending(p => Int(p["ID"])) : list.OrderBy(p => Int(p["ID"]));
    }
    #endregion

    #region 渲染
    /// <summary>Keeps the request (its InputJson must be the render JSON) once the price is covered by the coins.</summary>
    JsonObject SubmitRender(JsonObject q)
    {
        try { JsonNode.Parse(Str(q["InputJson"])); }
        catch (JsonException) { return Fail("渲染数据格式错误"); }
        JsonNode type = renderTypes.FirstOrDefault(t => Int(t["ImageType"]) == Int(q["ExportImageType"]));
        if (type == null) return Fail("渲染类型不存在");
        if (Int(type["Price"]) > Num(customer["RenderCoin"])) return Fail("渲染币不足");
        int id = renders.Count + 1;
        renders.Add(new JsonObject { ["Type"] = type.DeepClone(), ["Polls"] = 0, ["Request"] = q.DeepClone() });
        return Ok(new JsonObject { ["RenderTaskID"] = id });
    }

    /// <summary>Each poll moves the render on by a quarter; when done the result image is there.</summary>
    JsonObject RenderStatus(JsonObject q)
    {
        int id = Int(q["RenderTaskID"]);
        JsonObject render = renders[id - 1];
        int polls = Int(render["Polls"]) + 1;
        render["Polls"] = polls;
        int progress = Math.Min(100, polls * 25);
        int w = Int(render["Type"]["Width"]), h = Int(render["Type"]["Height"]);
        return Ok(new JsonObject
        {
            ["Progress"] = progress,
            ["IsFinished"] = progress == 100,
            ["ImageURL"] = progress == 100 ? "/images/render" + id + "-" + w + "x" + h + ".png" : "",
            ["SmallImageURL"] = progress == 100 ? "/images/render" + id + "-s-" + w / 8 + "x" + h / 8 + ".png" : "",
        });
    }

    /// <summary>A share link exists only for panoramas this server holds.</summary>
    JsonObject SharePanorama(JsonObject q)
    {
        string image = Str(q["ImageURL"]);
        if (!image.StartsWith(baseUrl + "/images/") || !SizedName.IsMatch(image.Substring(baseUrl.Length + 8)))
        {
            return Fail("全景图不存在，无法分享");
        }
        return Ok(baseUrl + "/share/" + Uri.EscapeDataString(Str(q["SolutionGUID"])) + "/" + Uri.EscapeDataString(Str(q["ImageGUID"])) + "?image=" + Uri.EscapeDataString(image));
    }
    #endregion

    #region 客户与方案
    JsonObject CreateClient(JsonObject q)
    {
        JsonObject client = q["Client"].DeepClone().AsObject();
        client["CreatedOn"] = Now();
        client["UpdatedOn"] = Now();
        clients.Insert(0, client);
        return Ok(null);
    }

    /// <summary>Keeps the design (a new ID when it has none) and its client, new or updated.</summary>
    JsonObject SaveDesign(JsonObject q)
    {
        JsonObject design = q["Solution"].DeepClone().AsObject(), client = q["Client"].DeepClone().AsObject();
        int id = Int(design["id"]);
        if (id == 0) id = designs.Max(d => Int(d["id"])) + 1;
        design["id"] = id;
        design["ClientGUID"] = client["GUID"].DeepClone();
        designs.RemoveAll(d => Int(d["id"]) == id);
        designs.Add(design);

        client["UpdatedOn"] = Now();
        int at = clients.FindIndex(c => Str(c["GUID"]) == Str(client["GUID"]));
        if (at >= 0) clients[at] = client; else clients.Insert(0, client);
        return Ok(new JsonObject { ["ID"] = id, ["GUID"] = design["gUID"].DeepClone() });
    }

    /// <summary>The detail page of a design: its pictures, its products counted with the catalogue's data, the customer's favourite flag.</summary>
    JsonObject Detail(JsonObject design)
    {
        string guid = Str(design["gUID"]);
        JsonArray images = new JsonArray();
        foreach (JsonNode t in design["solutionTextures"].AsArray())
        {
            images.Add(new JsonObject
            {
                ["GUID"] = t["gUID"]?.DeepClone(), ["RoomGUID"] = t["RoomGUID"]?.DeepClone(), ["Type"] = t["Type"]?.DeepClone(),
                ["ImageURL"] = t["ImageUrl"]?.DeepClone(), ["SmallImageURL"] = t["SmallImageUrl"]?.DeepClone(),
            });
        }
        JsonArray counted = new JsonArray();
        foreach (var same in design["ProductList"].AsArray().Where(p => Int(p["DeleteStatus"]) == 0).GroupBy(p => Int(p["ProductID"])))
        {
            counted.Add(new JsonObject
            {
                ["ProductID"] = same.Key, ["PriceID"] = same.First()["PriceID"].DeepClone(), ["Count"] = same.Count(),
                ["Product"] = products.First(p => Int(p["ID"]) == same.Key).DeepClone(),
            });
        }
        return new JsonObject
        {
            ["ID"] = design["id"].DeepClone(),
            ["GUID"] = guid,
            ["IsCustomerFavourite"] = customer["FavoriteSolutionGUIDs"].AsArray().Any(g => Str(g) == guid),
            ["SummaryItem"] = new JsonObject { ["SolutionGUID"] = guid },
            ["SolutionArea"] = design["houseSolutionArea"].DeepClone(),
            ["Images"] = images,
            ["Products"] = counted,
            ["Solution"] = design.DeepClone(),
        };
    }

    JsonObject SetFavorite(JsonObject q)
    {
        string guid = Str(q["SolutionGUID"]);
        if (!designs.Any(d => Str(d["gUID"]) == guid)) return Fail("方案不存在");
        JsonArray favorites = customer["FavoriteSolutionGUIDs"].AsArray();
        favorites.Remove(favorites.FirstOrDefault(g => Str(g) == guid));
        if ((bool)q["IsFavorite"]) favorites.Add(guid);
        return Ok(null);
    }
    #endregion

    #region 图片
    /// <summary>An image this server makes: its size is in the name, room-800x600.png.</summary>
    static readonly Regex SizedName = new Regex(@"-(\d{1,4})x(\d{1,4})\.png$");

    /// <summary>A blank PNG of the size in the name, or null for a name without one.</summary>
    static byte[] Png(string name)
    {
        Match m = SizedName.Match(name);
        return m.Success ? UnityEngine.Png.Blank(int.Parse(m.Groups[1].Value), int.Parse(m.Groups[2].Value)) : null;
    }
    #endregion
}
