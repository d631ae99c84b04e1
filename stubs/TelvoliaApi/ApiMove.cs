// Stand-in for the Telvolia API backend (ASP.NET Web API 2) and Google's Places/Geocoding web services, for running PrineZa here.
using System.Globalization;
using System.Text.Json.Nodes;

namespace TelvoliaApi;

static partial class Api
{
    /// <summary>The user's move: ValdaZa, tasks, milestones, budgets, notifications, wish list, My Services</summary>
    public static void MapMove(Router rt)
    {
        rt.Get("/api/ValdaZa", r =>
        {
            var m = r.U["Move"];
            return new JsonObject
            {
                ["MoveId"] = r.MoveId,
                ["MyServices"] = J.C(r.L("MyServices")), ["WishList"] = WishList(r), ["AdditionalBudgets"] = J.C(r.L("Budgets")),
                ["LumpSumAmount"] = J.C(m["LumpSumAmount"]), ["PersonalBudgetAmount"] = J.C(m["PersonalBudgetAmount"]),
                ["PaymentStatus"] = J.C(m["PaymentStatus"]), ["MoveDate"] = J.C(r.U["Profile"]["CurrentMove"]["MoveDate"]),
                ["IsTaxApplicable"] = J.B(m["IsTaxApplicable"]), ["LumpSumPaymentAmountAvailable"] = J.B(m["LumpSumPaymentAmountAvailable"])
            };
        });

        rt.Put("/api/ValdaZa/PersonalBudget", r =>
        {
            // a bare number, as JSON writes it
            var t = r.Body.Trim().Trim('"');
            if (!decimal.TryParse(t, NumberStyles.AllowDecimalPoint | NumberStyles.AllowLeadingSign, J.Inv, out var v)) throw J.Bad("The personal budget must be a number.");
            if (v < 0 || v > 1000000) throw J.Bad("The personal budget must be between 0 and 1,000,000.");
            r.U["Move"]["PersonalBudgetAmount"] = v;
            return null;
        });

        rt.Get("/api/ValdaZa/MyTasksAndMilestones", r => new JsonObject { ["Tasks"] = J.C(r.L("Tasks")), ["Milestones"] = J.C(r.L("Milestones")) });

        Crud(rt, "/api/ValdaZa/MyTasks", "Tasks", "MyTaskId", "task", o =>
        {
            Require(o, "Name", "The task name is required.");
            if (J.Date(o["DueDate"]) == null) throw J.Bad("The task due date is required.");
        }, "Name", "DueDate", "ReminderDate", "IsCompleted", "Note", "NotificationWasSend");
        Crud(rt, "/api/ValdaZa/Milestones", "Milestones", "MilestoneId", "milestone", o =>
        {
            Require(o, "Name", "The milestone name is required.");
            if (J.Date(o["Date"]) == null) throw J.Bad("The milestone date is required.");
        }, "Name", "Date");
        Crud(rt, "/api/ValdaZa/AdditionalMoveBudgets", "Budgets", "AdditionalMoveBudgetId", "budget", o =>
        {
            Require(o, "Name", "The budget name is required.");
            CheckPrices(o);
        }, "Name", "ActualPrice", "PlannedPrice");

        rt.Get("/api/Notifications/CountOfNew", r => r.L("Notifications").Count(n => J.I(n["Status"]) == 0));
        rt.Get("/api/Notifications/New", r =>
            J.A(J.Objs(r.L("Notifications")).Where(n => J.I(n["Status"]) == 0).OrderByDescending(n => J.Date(n["CreateDate"]))));
        rt.Put("/api/Notifications/{id:int}/Read", r =>
        {
            var n = J.Find(r.L("Notifications"), "NotificationId", r.Id, "notification");
            if (J.I(n["Status"]) == 0) { n["Status"] = 1; n["ReadDate"] = J.Now; }
            return null;
        });

        rt.Get("/api/WishList/Count", r => r.L("WishList").Count);
        rt.Get("/api/WishList/Current", WishList);
        rt.Post("/api/WishList", r =>
        {
            int id = J.I(r.Obj["SupplierServiceId"]);
            r.S.Service(id);
            if (!r.L("WishList").Any(x => J.I(x) == id)) r.L("WishList").Add(id);
            return r.S.WishItem(r.U, id);
        });
        rt.Delete("/api/WishList/{id:int}", r =>
        {
            var x = r.L("WishList").FirstOrDefault(x => J.I(x) == r.Id) ?? throw new HttpErr(404, $"The supplier service {r.Id} is not in the wish list.");
            r.L("WishList").Remove(x);
            return null;
        });

        MapMyServices(rt);
    }

    static JsonArray WishList(Req r) => J.A(r.L("WishList").Select(x => (JsonNode)r.S.WishItem(r.U, J.I(x))));

    static void Require(JsonObject o, string key, string message)
    {
        if (string.IsNullOrWhiteSpace(J.S(o[key]))) throw J.Bad(message);
    }

    static void CheckPrices(JsonObject o)
    {
        foreach (var k in new[] { "ActualPrice", "PlannedPrice" })
            if (J.D(o[k]) is decimal d && (d < 0 || d > 1000000)) throw J.Bad("The amount must be between 0 and 1,000,000.");
    }

    /// <summary>POST list, PUT list/{id}, DELETE list/{id} over one of the user's lists; only the named fields are kept</summary>
    static void Crud(Router rt, string path, string list, string idKey, string what, Action<JsonObject> check, params string[] fields)
    {
        JsonObject Build(Req r, int id)
        {
            var o = r.Obj;
            check(o);
            var item = new JsonObject { [idKey] = id, ["MoveId"] = r.MoveId };
            foreach (var k in fields) item[k] = J.C(o[k]);
            return item;
        }
        rt.Post(path, r =>
        {
            var item = Build(r, r.S.NewId());
            r.L(list).Add(item);
            return item;
        });
        rt.Put(path + "/{id:int}", r =>
        {
            var a = r.L(list);
            var i = a.IndexOf(J.Find(a, idKey, r.Id, what));
            var item = Build(r, r.Id);
            a[i] = item;
            return item;
        });
        rt.Delete(path + "/{id:int}", r =>
        {
            r.L(list).Remove(J.Find(r.L(list), idKey, r.Id, what));
            return null;
        });
    }

    static void MapMyServices(Router rt)
    {
        const string B = "/api/MyServices";
        JsonObject Mine(Req r) => J.Find(r.L("MyServices"), "MyServiceId", r.Id, "service of yours");
        JsonObject Offering(Req r, JsonObject ms)
        {
            if (!int.TryParse(r.Body.Trim().Trim('"'), out var id)) throw J.Bad("The supplier id is required.");
            return r.S.SuppliersOf(J.I(ms["SupplierServiceId"])).FirstOrDefault(s => J.I(s["SupplierId"]) == id)
                ?? throw J.Bad($"The supplier {id} does not offer {J.S(ms["SupplierServiceName"])}.");
        }
        JsonObject Contact(Req r, JsonObject ms, int supplierId) =>
            J.Objs(r.L("Contacts")).FirstOrDefault(c => J.I(c["MyServiceId"]) == J.I(ms["MyServiceId"]) && J.I(c["SupplierId"]) == supplierId);

        rt.Post(B, r =>
        {
            var b = r.Obj;
            var svc = r.S.Service(J.I(b["SupplierServiceId"]));
            int id = J.I(svc["SupplierServiceId"]);
            if (Store.MyServiceFor(r.U, id) != null) throw J.Bad($"{J.S(svc["Name"])} is already in your services.");
            var ms = new JsonObject
            {
                ["MyServiceId"] = r.S.NewId(), ["MoveId"] = r.MoveId, ["SupplierServiceId"] = id,
                ["SupplierServiceName"] = J.C(svc["Name"]), ["SupplierServiceIcon"] = J.C(svc["LogoImageUrl"]), ["SupplierServiceSummary"] = J.C(svc["Description"]),
                ["SupplierId"] = null, ["SupplierName"] = null,
                ["Budget"] = new JsonObject { ["MyServiceBudgetId"] = r.S.NewId(), ["Name"] = J.C(svc["Name"]), ["ActualPrice"] = null, ["PlannedPrice"] = null },
                ["Rating"] = null, ["RatingComment"] = null, ["Description"] = null, ["Note"] = null, ["CreateDate"] = J.Now,
                ["Weight"] = J.D(b["Weight"]) ?? 0, ["SupplierContactRequested"] = false, ["IsRated"] = false, ["RatingPublishingStatus"] = null
            };
            r.L("MyServices").Add(ms);
            var wish = r.L("WishList").FirstOrDefault(x => J.I(x) == id);
            if (wish != null) r.L("WishList").Remove(wish);
            return ms;
        });

        rt.Put(B + "/Budget", r =>
        {
            var b = r.Obj;
            CheckPrices(b);
            var budget = J.Objs(r.L("MyServices")).Select(m => m["Budget"] as JsonObject)
                .FirstOrDefault(x => x != null && J.I(x["MyServiceBudgetId"]) == J.I(b["MyServiceBudgetId"]))
                ?? throw new HttpErr(404, $"No budget with id {J.I(b["MyServiceBudgetId"])} was found.");
            foreach (var k in new[] { "Name", "ActualPrice", "PlannedPrice" }) budget[k] = J.C(b[k]);
            return budget;
        });

        rt.Put(B + "/{id:int}", r =>
        {
            var ms = Mine(r);
            var b = r.Obj;
            if (J.S(b["Description"])?.Length > 250) throw J.Bad("Maximum length for description is 250 characters");
            if (J.S(b["Note"])?.Length > 2000) throw J.Bad("Maximum length for notes is 2000 characters");
            ms["Description"] = J.C(b["Description"]);
            ms["Note"] = J.C(b["Note"]);
            if (b["Weight"] != null) ms["Weight"] = J.D(b["Weight"]);
            if (b["Budget"] is JsonObject budget)
            {
                CheckPrices(budget);
                foreach (var k in new[] { "Name", "ActualPrice", "PlannedPrice" }) ms["Budget"][k] = J.C(budget[k]);
            }
            return ms;
        });

        rt.Delete(B + "/{id:int}", r =>
        {
            var ms = Mine(r);
            r.L("MyServices").Remove(ms);
            return null;
        });

        rt.Get(B + "/{id:int}/SuppliersForAssign", r =>
        {
            var ms = Mine(r);
            int sid = J.I(ms["SupplierServiceId"]);
            return J.A(r.S.SuppliersOf(sid).Select(s =>
            {
                int id = J.I(s["SupplierId"]);
                bool assigned = J.I(ms["SupplierId"]) == id;
                return (JsonNode)new JsonObject
                {
                    ["SupplierId"] = id, ["Name"] = J.C(s["Name"]), ["LogoImageUrl"] = J.C(s["LogoImageUrl"]), ["IsAssigned"] = assigned,
                    ["Rating"] = assigned && J.B(ms["IsRated"]) ? J.C(ms["Rating"]) : null,
                    ["ContactRequestedDate"] = J.C(Contact(r, ms, id)?["Date"]),
                    ["HaveDeals"] = r.S.CurrentDeals.Any(d => J.I(d["SupplierId"]) == id),
                    ["AverageMyServiceRating"] = r.S.SupplierRating(id)
                };
            }));
        });

        rt.Put(B + "/{id:int}/Rating", r =>
        {
            var ms = Mine(r);
            var b = r.Obj;
            int rating = J.I(b["Rating"]);
            if (ms["SupplierId"] == null || J.I(b["SupplierId"]) != J.I(ms["SupplierId"])) throw J.Bad("Only the assigned supplier can be rated.");
            if (J.B(ms["IsRated"])) throw J.Bad("This service has already been rated.");
            if (rating < 1 || rating > 5) throw J.Bad("The rating must be from 1 to 5.");
            ms["Rating"] = rating;
            ms["RatingComment"] = J.C(b["Comment"]);
            ms["IsRated"] = true;
            ms["RatingPublishingStatus"] = 5;
            return ms;
        });

        rt.Put(B + "/{id:int}/Unassign", r =>
        {
            var ms = Mine(r);
            if (ms["SupplierId"] == null) throw J.Bad("No supplier is assigned to this service.");
            ms["SupplierId"] = null;
            ms["SupplierName"] = null;
            return ms;
        });

        rt.Put(B + "/{id:int}/Assign", r =>
        {
            var ms = Mine(r);
            var s = Offering(r, ms);
            int id = J.I(s["SupplierId"]);
            if (Contact(r, ms, id) == null) throw J.Bad($"Contact {J.S(s["Name"])} before assigning it.");
            if (J.I(ms["SupplierId"]) != id)
            {
                foreach (var k in new[] { "Rating", "RatingComment", "RatingPublishingStatus" }) ms[k] = null;
                ms["IsRated"] = false;
            }
            ms["SupplierId"] = id;
            ms["SupplierName"] = J.C(s["Name"]);
            return ms;
        });

        rt.Post(B + "/{id:int}/RequestContact", r =>
        {
            var ms = Mine(r);
            var s = Offering(r, ms);
            int id = J.I(s["SupplierId"]);
            var c = Contact(r, ms, id);
            if (c == null) r.L("Contacts").Add(new JsonObject { ["MyServiceId"] = J.C(ms["MyServiceId"]), ["SupplierId"] = id, ["Date"] = J.Now });
            else c["Date"] = J.Now;
            ms["SupplierContactRequested"] = true;
            return ms;
        });
    }
}
