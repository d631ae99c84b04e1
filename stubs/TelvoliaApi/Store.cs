// Stand-in for the Telvolia API backend (ASP.NET Web API 2) and Google's Places/Geocoding web services, for running PrineZa here.
using System.Globalization;
using System.Text.Json.Nodes;

namespace TelvoliaApi;

/// <summary>An error answered as Web API's HttpError JSON</summary>
sealed class HttpErr(int status, string message, string type = null) : Exception(message)
{
    public int Status => status;
    public string Type => type;
}

/// <summary>Small helpers over System.Text.Json.Nodes</summary>
static class J
{
    public static readonly CultureInfo Inv = CultureInfo.InvariantCulture;

    public static decimal? D(JsonNode n) =>
        n == null ? null : decimal.TryParse(n.ToJsonString().Trim('"'), NumberStyles.Float, Inv, out var d) ? d : throw Bad("The request is invalid.");
    public static int I(JsonNode n) => (int)(D(n) ?? 0);
    public static string S(JsonNode n) => n is JsonValue v && v.TryGetValue(out string s) ? s : n?.ToJsonString();
    public static bool B(JsonNode n) => n is JsonValue v && v.TryGetValue(out bool b) && b;
    public static JsonNode C(JsonNode n) => n?.DeepClone();
    public static JsonArray A(IEnumerable<JsonNode> items) => new(items.Select(x => x?.Parent == null ? x : x.DeepClone()).ToArray());
    public static IEnumerable<JsonObject> Objs(JsonNode a) => (a as JsonArray)?.OfType<JsonObject>() ?? [];
    public static JsonObject Find(JsonNode a, string key, int id, string what) =>
        Objs(a).FirstOrDefault(o => I(o[key]) == id) ?? throw new HttpErr(404, $"No {what} with id {id} was found.");
    public static JsonObject Pick(JsonObject o, params string[] keys)
    {
        var r = new JsonObject();
        foreach (var k in keys) r[k] = C(o[k]);
        return r;
    }
    public static string Iso(DateTimeOffset d) => d.ToString("yyyy-MM-dd'T'HH:mm:sszzz", Inv);
    public static string Now => Iso(DateTimeOffset.Now);
    public static DateTimeOffset? Date(JsonNode n) => DateTimeOffset.TryParse(S(n), Inv, DateTimeStyles.None, out var d) ? d : null;
    public static HttpErr Bad(string m) => new(400, m);
}

/// <summary>The backend's in-memory state, loaded from seed.json</summary>
sealed class Store
{
    public readonly JsonObject Seed;
    int nextId = 1000;
    readonly Dictionary<string, (JsonObject U, DateTimeOffset Exp)> access = [];
    readonly Dictionary<string, JsonObject> refresh = [];

    public Store(string path)
    {
        Seed = JsonNode.Parse(File.ReadAllText(path)).AsObject();
        Prep(Seed);
    }

    public JsonNode this[string k] => Seed[k];
    public int NewId() => ++nextId;

    /// <summary>Seed shorthands: "@+N" is today + N days; {StreetAddress, PostalCode, CityId} is a full Address</summary>
    JsonNode Prep(JsonNode n)
    {
        switch (n)
        {
            case JsonObject o when o["StreetAddress"] != null && o["CityId"] != null:
                return Address(J.S(o["StreetAddress"]), J.S(o["PostalCode"]), J.I(o["CityId"]));
            case JsonObject o:
                foreach (var k in o.Select(p => p.Key).ToList()) { var v = Prep(o[k]); if (!ReferenceEquals(v, o[k])) o[k] = v; }
                return o;
            case JsonArray a:
                for (int i = 0; i < a.Count; i++) { var v = Prep(a[i]); if (!ReferenceEquals(v, a[i])) a[i] = v; }
                return a;
            case JsonValue v when v.TryGetValue(out string s) && s.StartsWith('@') && int.TryParse(s[1..], out var days):
                return J.Iso(new DateTimeOffset(DateTime.Today.AddDays(days)));
            default:
                return n;
        }
    }

    public JsonObject Address(string street, string postal, int cityId)
    {
        var c = J.Find(Seed["cities"], "CityId", cityId, "city");
        var r = J.Find(Seed["regions"], "RegionId", J.I(c["RegionId"]), "region");
        var k = J.Find(Seed["countries"], "CountryId", J.I(r["CountryId"]), "country");
        return new JsonObject
        {
            ["StreetAddress"] = street, ["PostalCode"] = postal,
            ["Country"] = J.Pick(k, "CountryId", "CountryName"), ["Region"] = J.Pick(r, "RegionId", "RegionName"),
            ["City"] = J.Pick(c, "CityId", "CityName"), ["RegionShortForm"] = J.C(r["ShortForm"])
        };
    }

    /// <summary>Fills RegionShortForm of every address in the tree from the region table</summary>
    public void FixAddresses(JsonNode n)
    {
        if (n is JsonObject o)
        {
            if (o.ContainsKey("StreetAddress") && o["Region"] is JsonObject r)
                o["RegionShortForm"] = J.C(J.Objs(Seed["regions"]).FirstOrDefault(x => J.I(x["RegionId"]) == J.I(r["RegionId"]))?["ShortForm"]);
            foreach (var p in o.ToList()) FixAddresses(p.Value);
        }
        else if (n is JsonArray a) foreach (var x in a.ToList()) FixAddresses(x);
    }

    #region users and tokens

    public IEnumerable<JsonObject> Users => J.Objs(Seed["users"]);
    public JsonObject UserByName(string name) => Users.FirstOrDefault(u => string.Equals(J.S(u["UserName"]), name?.Trim(), StringComparison.OrdinalIgnoreCase));

    public JsonObject Issue(JsonObject u)
    {
        string a = Guid.NewGuid().ToString("N") + Guid.NewGuid().ToString("N"), f = Guid.NewGuid().ToString("N");
        access[a] = (u, DateTimeOffset.UtcNow.AddSeconds(3600));
        refresh[f] = u;
        return new JsonObject { ["access_token"] = a, ["token_type"] = "bearer", ["expires_in"] = 3600, ["refresh_token"] = f, ["userName"] = J.S(u["UserName"]) };
    }

    public JsonObject UserByToken(string t) => t != null && access.TryGetValue(t, out var e) && e.Exp > DateTimeOffset.UtcNow ? e.U : null;
    public JsonObject UseRefreshToken(string t) => t != null && refresh.Remove(t, out var u) ? u : null;

    public void SetPassword(JsonObject u, string pw)
    {
        pw ??= "";
        if (pw.Length < 8 || !pw.Any(char.IsUpper) || !pw.Any(char.IsLower) || !pw.Any(char.IsDigit))
            throw J.Bad("The password does not meet all requirements of the password policy: at least 8 characters, an upper-case letter, a lower-case letter and a digit.");
        var h = L(u, "History");
        if (h.Select(J.S).TakeLast(5).Contains(pw) || J.S(u["Password"]) == pw)
            throw J.Bad("Your password should not match one of your last 5 passwords.");
        u["Password"] = pw;
        u["PasswordExpired"] = false;
        h.Add(pw);
        while (h.Count > 5) h.RemoveAt(0);
    }

    public static JsonArray L(JsonObject u, string k)
    {
        if (u[k] is not JsonArray a) u[k] = a = [];
        return a;
    }

    public static JsonObject Profile(JsonObject u) => u["Profile"].AsObject();
    public static int MoveId(JsonObject u) => J.I(u["Profile"]["CurrentMove"]["MoveId"]);
    public static string FullName(JsonObject u) => $"{J.S(u["Profile"]["FirstName"])} {J.S(u["Profile"]["LastName"])}";

    #endregion

    #region catalog views

    public JsonObject Service(int id) => J.Find(Seed["services"], "SupplierServiceId", id, "supplier service");
    public JsonObject Supplier(int id) => J.Find(Seed["suppliers"], "SupplierId", id, "supplier");
    public IEnumerable<JsonObject> SuppliersOf(int serviceId) => J.Objs(Seed["suppliers"]).Where(s => s["Services"].AsArray().Any(x => J.I(x) == serviceId));
    public static JsonObject MyServiceFor(JsonObject u, int serviceId) => J.Objs(u["MyServices"]).FirstOrDefault(m => J.I(m["SupplierServiceId"]) == serviceId);

    /// <summary>Average of the supplier's published ratings: those seeded and the customers' published ones</summary>
    public double? SupplierRating(int supplierId)
    {
        var r = Supplier(supplierId)["Ratings"].AsArray().Select(x => (double)J.I(x))
            .Concat(Users.SelectMany(u => J.Objs(u["MyServices"]))
                .Where(m => J.I(m["SupplierId"]) == supplierId && J.B(m["IsRated"]) && J.I(m["RatingPublishingStatus"]) == 8)
                .Select(m => (double)J.D(m["Rating"]))).ToList();
        return r.Count == 0 ? null : Math.Round(r.Average(), 1);
    }

    JsonArray Tags(JsonNode ids) => J.A(ids.AsArray().Select(i => (JsonNode)new JsonObject { ["TagId"] = J.I(i), ["Name"] = J.C(Seed["tags"][J.I(i) - 1]) }));

    public JsonObject Category(JsonObject c) => J.Pick(c, "SupplierServiceCategoryId", "Name", "Icon", "Description", "Weight");

    public JsonObject ServiceView(JsonObject u, JsonObject svc)
    {
        int id = J.I(svc["SupplierServiceId"]);
        var mine = MyServiceFor(u, id);
        var sups = SuppliersOf(id).ToList();
        var ratings = sups.Select(s => SupplierRating(J.I(s["SupplierId"]))).Where(r => r != null).ToList();
        var o = svc.DeepClone().AsObject();
        o["Tags"] = Tags(svc["Tags"]);
        o["Categories"] = J.A(svc["Categories"].AsArray().Select(c => (JsonNode)Category(J.Find(Seed["categories"], "SupplierServiceCategoryId", J.I(c), "category"))));
        o["SuppliersCount"] = sups.Count;
        o["IsInWishList"] = Store.L(u, "WishList").Any(x => J.I(x) == id);
        o["IsInMyServices"] = mine != null;
        o["AverageServiceRating"] = ratings.Count == 0 ? 0 : Math.Round(ratings.Average().Value, 1);
        o["Suppliers"] = J.A(sups.Select(s => (JsonNode)new JsonObject
        {
            ["SupplierId"] = J.C(s["SupplierId"]), ["Name"] = J.C(s["Name"]), ["SiteUrl"] = J.C(s["SiteUrl"]), ["Phone"] = J.C(s["Phone"]),
            ["LogoImageUrl"] = J.C(s["LogoImageUrl"]), ["Comments"] = J.C(s["Comments"]),
            ["IsAssigned"] = mine != null && J.I(mine["SupplierId"]) == J.I(s["SupplierId"]),
            ["Rating"] = (int)Math.Round(SupplierRating(J.I(s["SupplierId"])) ?? 0)
        }));
        return o;
    }

    public IEnumerable<JsonObject> CurrentDeals => J.Objs(Seed["deals"]).Where(d => J.Date(d["StartDate"]) <= DateTimeOffset.Now && J.Date(d["EndDate"]) >= DateTimeOffset.Now);

    public JsonObject DealView(JsonObject d)
    {
        var svc = Service(J.I(d["SupplierServiceId"]));
        var sup = Supplier(J.I(d["SupplierId"]));
        var o = d.DeepClone().AsObject();
        o["LogoImageUrl"] = J.C(d["LogoImageUrl"] ?? sup["LogoImageUrl"]);
        o["SupplierServiceName"] = J.C(svc["Name"]);
        o["SupplierName"] = J.C(sup["Name"]);
        o["Categories"] = J.C(svc["Categories"]);
        o["Tags"] = Tags(svc["Tags"]);
        return o;
    }

    public JsonObject SupplierView(JsonObject u, JsonObject s, bool html)
    {
        int id = J.I(s["SupplierId"]);
        var services = s["Services"].AsArray().Select(x => Service(J.I(x))).ToList();
        var o = s.DeepClone().AsObject();
        foreach (var k in new[] { "Services", "Ratings", "Html" }) o.Remove(k);
        o["SupplierServices"] = J.A(services.Select(x => (JsonNode)ServiceView(u, x)));
        o["Deals"] = J.A(CurrentDeals.Where(d => J.I(d["SupplierId"]) == id).Select(d => (JsonNode)DealView(d)));
        o["Tags"] = Tags(J.A(services.SelectMany(x => x["Tags"].AsArray().Select(J.I)).Distinct().Select(t => (JsonNode)t)));
        o["SupplierAverageRating"] = SupplierRating(id);
        o["ProfilePageHtml"] = html ? J.C(s["Html"]) : null;
        return o;
    }

    public JsonObject WishItem(JsonObject u, int serviceId)
    {
        var svc = Service(serviceId);
        return new JsonObject { ["SupplierServiceId"] = serviceId, ["MoveId"] = MoveId(u), ["SupplierServiceName"] = J.C(svc["Name"]), ["SupplierServiceDescription"] = J.C(svc["Description"]) };
    }

    /// <summary>Every logo or icon path the seed names (served as images under Media/)</summary>
    public HashSet<string> MediaFiles => new(J.Objs(Seed["categories"]).Select(c => J.S(c["Icon"]))
        .Concat(new[] { "services", "suppliers", "deals" }.SelectMany(k => J.Objs(Seed[k]).Select(x => J.S(x["LogoImageUrl"]))))
        .Where(x => x != null).Select(x => x.TrimStart('/')), StringComparer.OrdinalIgnoreCase);

    #endregion
}
