// Stand-in for the backend server: answers every PCController person… call over HTTP, computed from data/*.json and the request.
using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.IO.Compression;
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
/// GET /images/&lt;name&gt;-&lt;w&gt;x&lt;h&gt;.png answers a blank PNG of that size; GET /share/… a page showing a shared panorama.
/// Clients, saved designs, renders and favourites are kept in memory.
/// </summary>
public class StandInServer
{
    static readonly JsonSerializerOptions jsonOptions = new JsonSerializerOptions { Encoder = JavaScriptEncoder.UnsafeRelaxedJsonEscaping };
    readonly HttpListener listener = new HttpListener();
    readonly object gate = new object();
    readonly Dictionary<string, byte[]> pngs = new Dictionary<string, byte[]>();
    readonly List<JsonObject> renders = new List<JsonObject>();
    readonly string baseUrl;
    readonly JsonObject customer;
    readonly JsonArray menus, renderTypes;
    readonly List<JsonObject> products, groups, clients, designs;

    public string BaseUrl { get { return baseUrl; } }

    public static StandInServer Start(int port, string dataDir = null)
    {
        return new StandInServer(port, dataDir ?? Path.Combine(AppContext.BaseDirectory, "data"));
    }

    public static void Main(string[] args)
    {
        StandInServer server = Start(args.Length > 0 ? int.Parse(args[0]) : 5080, args.Length > 1 ? args[1] : null);
        Console.WriteLine("Stand-in server listening on " + server.baseUrl);
        Thread.Sleep(Timeout.Infinite);
    }

    StandInServer(int port, string dir)
    {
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
            else if (path.StartsWith("share/") || path.StartsWith("krpano/"))
            {
                List<string> images;
                lock (gate) images = PageImages(path, context.Request.QueryString);
                body = Encoding.UTF8.GetBytes("<html><body>" + string.Concat(images.Select(i => "<img src=\"" + WebUtility.HtmlEncode(i) + "\">")) + "</body></html>");
                type = "text/html; charset=utf-8";
            }
            else
            {
                string text = new StreamReader(context.Request.InputStream, Encoding.UTF8).ReadToEnd();
                JsonObject request = (string.IsNullOrWhiteSpace(text) ? null : JsonNode.Parse(text) as JsonObject) ?? new JsonObject();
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
    static bool Bool(JsonNode node) { return node != null && node.GetValue<bool>(); }
    static string Now() { return DateTime.Now.ToString("yyyy-MM-dd HH:mm:ss"); }

    JsonObject Answer(string method, JsonObject q)
    {
        if (!method.StartsWith("person") && method != "saveHouseLayoutSolution")
        {
            return null;
        }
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
            case "personGroupsDetail":
                JsonObject group = groups.FirstOrDefault(g => Str(g["GUID"]) == Str(q["GUID"]));
                return group == null ? Fail("套装不存在") : Ok(group);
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
        int size = q["PageSize"] == null ? 10 : Int(q["PageSize"]);
        return list.Skip((Math.Max(Int(q["PageIndex"]), 1) - 1) * size).Take(size);
    }

    JsonObject ProductPage(IEnumerable<JsonObject> found, JsonObject q)
    {
        List<JsonObject> all = found.ToList();
        JsonArray page = new JsonArray();
        foreach (JsonObject p in PageOf(all, q))
        {
            JsonObject copy = p.DeepClone().AsObject();
            copy["IsCustomerFavorite"] = IsFavoriteProduct(p);
            page.Add(copy);
        }
        return new JsonObject { ["RecordCount"] = all.Count, ["Products"] = page };
    }

    bool IsFavoriteProduct(JsonObject p)
    {
        return customer["FavoriteProductIDs"].AsArray().Any(id => Int(id) == Int(p["ID"]));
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
        if (q["ToPrice"] != null)
        {
            list = list.Where(p => Num(p["Price"]) >= Num(q["FromPrice"]) && Num(p["Price"]) <= Num(q["ToPrice"]));
        }
        string material = Str(q["Meterial"]), style = Str(q["Style"]);
        if (material.Length > 0) list = list.Where(p => Str(p["Material"]) == material);
        if (style.Length > 0) list = list.Where(p => Str(p["Style"]) == style);
        foreach (JsonNode extra in q["ProdutExtraValues"]?.AsArray() ?? new JsonArray())
        {
            int conf = Int(extra["ExtraConfID"]);
            List<string> values = extra["Values"].AsArray().Select(v => Str(v)).ToList();
            list = list.Where(p => (p["ExtraValues"]?.AsArray() ?? new JsonArray()).Any(e => Int(e["ExtraConfID"]) == conf
                && e["Values"].AsArray().Any(v => values.Contains(Str(v)))));
        }
        if (Bool(q["IsOlnyCustomerFavorite"]))
        {
            list = list.Where(IsFavoriteProduct);
        }
        return Bool(q["IsDescending"]) ? list.OrderByDescending(p => Int(p["ID"])) : list.OrderBy(p => Int(p["ID"]));
    }
    #endregion

    #region 渲染
    JsonObject RenderType(int imageType)
    {
        return renderTypes.Select(t => t.AsObject()).FirstOrDefault(t => Int(t["ImageType"]) == imageType);
    }

    /// <summary>Keeps the request (its InputJson must be the render JSON) once the price is covered by the coins.</summary>
    JsonObject SubmitRender(JsonObject q)
    {
        string input = Str(q["InputJson"]);
        if (input.Length == 0) return Fail("渲染数据为空");
        try { JsonNode.Parse(input); }
        catch (JsonException) { return Fail("渲染数据格式错误"); }
        JsonObject type = RenderType(Int(q["ExportImageType"]));
        if (type == null) return Fail("渲染类型不存在");
        if (Int(type["Price"]) > Num(customer["RenderCoin"])) return Fail("渲染币不足");
        int id = renders.Count + 1;
        renders.Add(new JsonObject { ["RenderTaskID"] = id, ["ExportImageType"] = Int(type["ImageType"]), ["Polls"] = 0, ["Request"] = q.DeepClone() });
        return Ok(new JsonObject { ["RenderTaskID"] = id });
    }

    /// <summary>Each poll moves the render on by a quarter; when done the result image is there.</summary>
    JsonObject RenderStatus(JsonObject q)
    {
        int id = Int(q["RenderTaskID"]);
        if (id < 1 || id > renders.Count) return Fail("渲染任务不存在");
        JsonObject render = renders[id - 1];
        int polls = Int(render["Polls"]) + 1;
        render["Polls"] = polls;
        int progress = Math.Min(100, polls * 25);
        JsonObject type = RenderType(Int(render["ExportImageType"]));
        int w = Int(type["Width"]), h = Int(type["Height"]);
        return Ok(new JsonObject
        {
            ["RenderTaskID"] = id,
            ["ExportImageType"] = render["ExportImageType"].DeepClone(),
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
        if (!image.StartsWith(baseUrl + "/images/") || Png(image.Substring(baseUrl.Length + 8)) == null)
        {
            return Fail("全景图不存在，无法分享");
        }
        return Ok(baseUrl + "/share/" + Uri.EscapeDataString(Str(q["SolutionGUID"])) + "/" + Uri.EscapeDataString(Str(q["ImageGUID"])) + "?image=" + Uri.EscapeDataString(image));
    }
    #endregion

    /// <summary>A shared panorama's page shows its image; a krpano tour shows the design's panoramas named in scenes.</summary>
    List<string> PageImages(string path, System.Collections.Specialized.NameValueCollection query)
    {
        if (path.StartsWith("share/")) return new List<string> { query["image"] };
        JsonObject design = designs.FirstOrDefault(d => Str(d["gUID"]) == query["solution"]);
        List<string> scenes = (query["scenes"] ?? "").Split(',').ToList();
        return (design?["solutionTextures"]?.AsArray() ?? new JsonArray()).Where(t => scenes.Contains(Str(t["gUID"])))
            .Select(t => Str(t["ImageUrl"]).StartsWith("/") ? baseUrl + Str(t["ImageUrl"]) : Str(t["ImageUrl"])).ToList();
    }

    #region 客户与方案
    JsonObject CreateClient(JsonObject q)
    {
        JsonObject c = q["Client"] as JsonObject;
        if (c == null || Str(c["Name"]).Trim().Length == 0) return Fail("客户称谓不能为空");
        if (Str(c["GUID"]).Length == 0) return Fail("客户GUID为空");
        if (clients.Any(x => Str(x["GUID"]) == Str(c["GUID"]))) return Fail("客户已存在");
        JsonObject client = c.DeepClone().AsObject();
        client["CreatedOn"] = Now();
        client["UpdatedOn"] = Now();
        clients.Insert(0, client);
        return Ok(client);
    }

    /// <summary>Keeps the design (a new ID when it has none) and its client, new or updated.</summary>
    JsonObject SaveDesign(JsonObject q)
    {
        JsonObject design = q["Solution"] as JsonObject, client = q["Client"] as JsonObject;
        if (design == null) return Fail("方案数据为空");
        if (client == null || Str(client["Name"]).Trim().Length == 0) return Fail("请输入客户称谓");
        design = design.DeepClone().AsObject();
        int id = Int(design["id"]);
        if (id == 0) id = designs.Max(d => Int(d["id"])) + 1;
        design["id"] = id;
        if (Str(design["gUID"]).Length == 0) design["gUID"] = Guid.NewGuid().ToString();
        design["ClientGUID"] = client["GUID"]?.DeepClone();
        designs.RemoveAll(d => Int(d["id"]) == id);
        designs.Add(design);

        client = client.DeepClone().AsObject();
        if (Str(client["GUID"]).Length == 0) client["GUID"] = Guid.NewGuid().ToString();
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
        foreach (JsonNode t in design["solutionTextures"]?.AsArray() ?? new JsonArray())
        {
            images.Add(new JsonObject
            {
                ["GUID"] = t["gUID"]?.DeepClone(), ["RoomGUID"] = t["RoomGUID"]?.DeepClone(), ["Type"] = t["Type"]?.DeepClone(),
                ["ImageURL"] = t["ImageUrl"]?.DeepClone(), ["SmallImageURL"] = t["SmallImageUrl"]?.DeepClone(),
            });
        }
        JsonArray counted = new JsonArray();
        foreach (var same in (design["ProductList"]?.AsArray() ?? new JsonArray()).Where(p => Int(p["DeleteStatus"]) == 0).GroupBy(p => Int(p["ProductID"])))
        {
            JsonObject product = products.FirstOrDefault(p => Int(p["ID"]) == same.Key);
            counted.Add(new JsonObject
            {
                ["ProductID"] = same.Key, ["PriceID"] = same.First()["PriceID"]?.DeepClone(), ["Count"] = same.Count(),
                ["Product"] = product?.DeepClone() ?? new JsonObject { ["ID"] = same.Key, ["Name"] = same.First()["ProductName"]?.DeepClone() },
            });
        }
        return new JsonObject
        {
            ["ID"] = design["id"].DeepClone(),
            ["GUID"] = guid,
            ["IsCustomerFavourite"] = customer["FavoriteSolutionGUIDs"].AsArray().Any(g => Str(g) == guid),
            ["SummaryItem"] = new JsonObject { ["SolutionGUID"] = guid, ["Name"] = design["name"]?.DeepClone(), ["Area"] = Num(design["area"]), ["DesignerName"] = customer["Name"].DeepClone() },
            ["SolutionArea"] = design["houseSolutionArea"]?.DeepClone(),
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
        JsonNode had = favorites.FirstOrDefault(g => Str(g) == guid);
        if (Bool(q["IsFavorite"]) && had == null) favorites.Add(guid);
        if (!Bool(q["IsFavorite"]) && had != null) favorites.Remove(had);
        return Ok(null);
    }
    #endregion

    #region 图片
    /// <summary>A blank (white, 1-bit grey) PNG whose size is in the name: room-800x600.png.</summary>
    byte[] Png(string name)
    {
        Match m = Regex.Match(name, @"-(\d{1,4})x(\d{1,4})\.png$");
        if (!m.Success) return null;
        int w = int.Parse(m.Groups[1].Value), h = int.Parse(m.Groups[2].Value);
        if (w == 0 || h == 0) return null;
        lock (pngs)
        {
            string key = w + "x" + h;
            if (pngs.TryGetValue(key, out byte[] cached)) return cached;
            MemoryStream raw = new MemoryStream();
            using (ZLibStream z = new ZLibStream(raw, CompressionLevel.Fastest, true))
            {
                byte[] row = Enumerable.Repeat((byte)0xFF, (w + 7) / 8 + 1).ToArray();
                row[0] = 0;
                for (int y = 0; y < h; y++) z.Write(row, 0, row.Length);
            }
            MemoryStream png = new MemoryStream();
            png.Write(new byte[] { 137, 80, 78, 71, 13, 10, 26, 10 });
            byte[] header = new byte[13];
            BigEndian(header, 0, (uint)w);
            BigEndian(header, 4, (uint)h);
            header[8] = 1;
            Chunk(png, "IHDR", header);
            Chunk(png, "IDAT", raw.ToArray());
            Chunk(png, "IEND", new byte[0]);
            return pngs[key] = png.ToArray();
        }
    }

    static void BigEndian(byte[] b, int at, uint v)
    {
        b[at] = (byte)(v >> 24); b[at + 1] = (byte)(v >> 16); b[at + 2] = (byte)(v >> 8); b[at + 3] = (byte)v;
    }

    static void Chunk(Stream s, string type, byte[] data)
    {
        byte[] head = new byte[8];
        BigEndian(head, 0, (uint)data.Length);
        Encoding.ASCII.GetBytes(type, 0, 4, head, 4);
        uint crc = 0xFFFFFFFF;
        foreach (byte b in head.Skip(4).Concat(data))
        {
            crc ^= b;
            for (int k = 0; k < 8; k++) crc = (crc & 1) != 0 ? 0xEDB88320 ^ (crc >> 1) : crc >> 1;
        }
        byte[] tail = new byte[4];
        BigEndian(tail, 0, ~crc);
        s.Write(head);
        s.Write(data);
        s.Write(tail);
    }
    #endregion
}
