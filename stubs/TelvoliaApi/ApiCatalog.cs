// Stand-in for the Telvolia API backend (ASP.NET Web API 2) and Google's Places/Geocoding web services, for running PrineZa here.
using System.Text;
using System.Text.Json.Nodes;

namespace TelvoliaApi;

static partial class Api
{
    // a 1x1 PNG: every logo and icon
    static readonly byte[] Png = Convert.FromBase64String("iVBORw0KGgoAAAANSUhEUgAAAAEAAAABCAYAAAAfFcSJAAAADUlEQVR42mNkYPhfDwAChwGA60e6kgAAAABJRU5ErkJggg==");

    /// <summary>Services, suppliers, deals, geography, support tickets, policies and the Media files</summary>
    public static void MapCatalog(Router rt)
    {
        rt.Get("/api/SupplierServices/WithMyService", r => J.A(J.Objs(r.S["services"]).Select(s => r.S.ServiceView(r.U, s))));
        rt.Get("/api/SupplierServiceCategories", r => J.A(J.Objs(r.S["categories"]).Select(r.S.Category)));
        rt.Get("/api/Deals/My", r => J.A(r.S.CurrentDeals.Select(r.S.DealView)));
        rt.Get("/api/Suppliers", r => J.A(J.Objs(r.S["suppliers"]).Select(s => r.S.SupplierView(r.U, s, false))));
        rt.Get("/api/Suppliers/{id:int}/WithHtml", r => r.S.SupplierView(r.U, r.S.Supplier(r.Id), true));

        rt.Get("/api/geo/countries", r => J.A(J.Objs(r.S["countries"]).Select(c => J.Pick(c, "CountryId", "CountryName"))));
        rt.Get("/api/geo/countries/{id:int}/regions", r =>
        {
            J.Find(r.S["countries"], "CountryId", r.Id, "country");
            return J.A(J.Objs(r.S["regions"]).Where(x => J.I(x["CountryId"]) == r.Id).Select(x => J.Pick(x, "RegionId", "RegionName")));
        });
        rt.Get("/api/geo/regions/{id:int}/cities", r =>
        {
            J.Find(r.S["regions"], "RegionId", r.Id, "region");
            return J.A(J.Objs(r.S["cities"]).Where(x => J.I(x["RegionId"]) == r.Id).Select(x => J.Pick(x, "CityId", "CityName")));
        });

        rt.Get("/api/SupportTickets/Categories", r => J.C(r.S["ticketCategories"]));
        rt.Get("/api/SupportTickets", r => J.C(r.L("Tickets")));
        rt.Post("/api/SupportTickets", r =>
        {
            var b = r.Obj;
            var cat = J.Objs(r.S["ticketCategories"]).FirstOrDefault(c => J.I(c["SupportTicketCategoryId"]) == J.I(b["SupportTicketCategoryId"]))
                ?? throw J.Bad("Please choose a category.");
            Require(b, "Comment", "Please enter a comment.");
            int id = r.S.NewId(), userId = J.I(r.U["UserId"]);
            string name = Store.FullName(r.U), now = J.Now;
            var t = new JsonObject
            {
                ["TicketId"] = id, ["WorkflowType"] = 1, ["AssignedToId"] = J.C(cat["DefaultAssigneeId"]), ["AssignedToName"] = null,
                ["RequestorId"] = userId, ["RequestorName"] = name, ["Status"] = 1, ["StatusString"] = "Open",
                ["CreateDate"] = now, ["UpdateDate"] = now, ["UpdatedById"] = userId, ["UpdatedByName"] = name,
                ["History"] = new JsonArray(),
                ["Comments"] = new JsonArray(new JsonObject { ["TicketCommentId"] = r.S.NewId(), ["TicketId"] = id, ["UserId"] = userId, ["UserName"] = name, ["Comment"] = J.C(b["Comment"]), ["Date"] = now }),
                ["Comment"] = J.C(b["Comment"]), ["RequestorSEFileNumber"] = null, ["RequestorClientName"] = J.C(r.U["Profile"]["ClientName"]),
                ["AllowedStatuses"] = new JsonArray(), ["IsAssignAllowed"] = false, ["IsEditingAllowed"] = false, ["CurrentUserIsReviewer"] = false,
                ["SupportTicketCategoryId"] = J.C(cat["SupportTicketCategoryId"]), ["CategoryName"] = J.C(cat["Name"])
            };
            r.L("Tickets").Add(t);
            return t;
        });

        rt.Get("/api/policies/published", r => J.A(Published(r).Select(p =>
        {
            var o = p.DeepClone().AsObject();
            o.Remove("Html");
            o["ContentData"] = Base64(p);
            return o;
        })));
        rt.Get("/api/UserPolicyAcceptance/NotAccepted", r => J.A(Acceptances(r).Where(a => !J.B(a["Accepted"]))));
        rt.Get("/api/UserPolicyAcceptance", r => J.A(Acceptances(r)));
        rt.Post("/api/UserPolicyAcceptance/Accept", r =>
        {
            var items = r.Json as JsonArray ?? throw J.Bad("The request is invalid.");
            var accepted = r.L("Accepted");
            foreach (var a in items.OfType<JsonObject>())
            {
                int id = J.I(a["PolicyId"]);
                if (!Published(r).Any(p => J.I(p["PolicyId"]) == id)) throw J.Bad($"No published policy with id {id} was found.");
                if (!J.Objs(accepted).Any(x => J.I(x["PolicyId"]) == id)) accepted.Add(new JsonObject { ["PolicyId"] = id, ["Date"] = J.Now });
            }
            return null;
        });

        rt.Get("/Media/{**path}", r =>
        {
            var path = "Media/" + r.C.Request.RouteValues["path"];
            if (path.Equals("Media/Help/FAQ.html", StringComparison.OrdinalIgnoreCase)) return Results.Content(J.S(r.S["faq"]), "text/html; charset=utf-8");
            return r.S.MediaFiles.Contains(path) ? Results.Bytes(Png, "image/png") : throw new HttpErr(404, $"The file '{path}' was not found.");
        }, anon: true);
    }

    static IEnumerable<JsonObject> Published(Req r) => J.Objs(r.S["policies"]).Where(p => J.I(p["PublishingStatus"]) == 8);
    static string Base64(JsonObject p) => Convert.ToBase64String(Encoding.UTF8.GetBytes(J.S(p["Html"])));

    /// <summary>The user's acceptance of each published policy (the userId asked for must be the signed-in user)</summary>
    static IEnumerable<JsonObject> Acceptances(Req r)
    {
        if (!int.TryParse(r.Q("userId"), out var userId)) throw J.Bad("The userId is required.");
        if (userId != J.I(r.U["UserId"])) throw new HttpErr(403, "Authorization has been denied for this request.");
        var pr = r.U["Profile"];
        return Published(r).Select(p =>
        {
            var a = J.Objs(r.U["Accepted"]).FirstOrDefault(x => J.I(x["PolicyId"]) == J.I(p["PolicyId"]));
            return new JsonObject
            {
                ["UserId"] = userId, ["PolicyId"] = J.C(p["PolicyId"]), ["ContentId"] = J.C(p["ContentId"]), ["ContentVersionId"] = J.C(p["VersionId"]),
                ["PolicyTitle"] = J.C(p["Title"]), ["PolicyModified"] = J.C(p["Modified"]), ["PolicyType"] = J.C(p["Type"]),
                ["ContentData"] = Base64(p), ["HtmlContent"] = null, ["DateAccepted"] = J.C(a?["Date"]), ["Accepted"] = a != null,
                ["User"] = new JsonObject
                {
                    ["UserId"] = userId, ["FirstName"] = J.C(pr["FirstName"]), ["LastName"] = J.C(pr["LastName"]), ["UserName"] = J.C(r.U["UserName"]),
                    ["Login"] = J.C(r.U["UserName"]), ["Email"] = J.C(pr["Email"]), ["Role"] = 32
                }
            };
        });
    }
}
