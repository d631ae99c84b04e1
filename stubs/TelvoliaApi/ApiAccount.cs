// Stand-in for the Telvolia API backend (ASP.NET Web API 2) and Google's Places/Geocoding web services, for running PrineZa here.
using System.Text.Json.Nodes;
using System.Web;

namespace TelvoliaApi;

static partial class Api
{
    /// <summary>OAuth token endpoint, account (passwords, reminders) and the customer profile</summary>
    public static void MapAccount(Router rt)
    {
        rt.Post("/Token", r =>
        {
            var f = HttpUtility.ParseQueryString(r.Body);
            switch (f["grant_type"])
            {
                case "password":
                    var u = r.S.UserByName(f["username"]);
                    if (u == null || J.S(u["Password"]) != f["password"])
                        throw new HttpErr(400, "The user name or password is incorrect.", "InvalidPassword");
                    if (J.B(u["PasswordExpired"]))
                        throw new HttpErr(400, "Your password has expired. Please choose a new one.", "PasswordExpired");
                    return r.S.Issue(u);
                case "refresh_token":
                    return r.S.Issue(r.S.UseRefreshToken(f["refresh_token"]) ?? throw J.Bad("The refresh token is invalid."));
                default:
                    throw J.Bad("The grant type is not supported.");
            }
        }, anon: true);

        rt.Post("/api/Account/ChangePassword", r =>
        {
            var b = r.Obj;
            if (J.S(b["OldPassword"]) != J.S(r.U["Password"])) throw J.Bad("Incorrect password.");
            if (J.S(b["NewPassword"]) != J.S(b["ConfirmPassword"])) throw J.Bad("The new password and confirmation password do not match.");
            r.S.SetPassword(r.U, J.S(b["NewPassword"]));
            return null;
        });

        rt.Post("/api/Account/ChangeExpiredPassword", r =>
        {
            var b = r.Obj;
            var u = r.S.UserByName(J.S(b["UserName"]));
            if (u == null || J.S(u["Password"]) != J.S(b["OldPassword"])) throw J.Bad("Incorrect user name or password.");
            r.S.SetPassword(u, J.S(b["NewPassword"]));
            return null;
        }, anon: true);

        rt.Post("/api/Account/ForgotPassword", r =>
        {
            var b = r.Obj;
            var u = r.S.UserByName(J.S(b["UserName"]));
            if (u == null || !SameEmail(u, b)) throw J.Bad("No user matches that user name and e-mail address.");
            Store.L(u, "Requests").Add(new JsonObject { ["Type"] = "PasswordReset", ["Date"] = J.Now });
            return true;
        }, anon: true);

        rt.Post("/api/Account/ForgotUsername", r =>
        {
            var b = r.Obj;
            var u = r.S.Users.FirstOrDefault(x => SameEmail(x, b)) ?? throw J.Bad("No user has that e-mail address.");
            Store.L(u, "Requests").Add(new JsonObject { ["Type"] = "UserNameReminder", ["Date"] = J.Now });
            return true;
        }, anon: true);

        rt.Get("/api/CustomerProfile", r => Store.Profile(r.U));

        rt.Put("/api/CustomerProfile", r =>
        {
            var p = r.Obj;
            var old = Store.Profile(r.U);
            if (p["CurrentMove"] is not JsonObject move) throw J.Bad("The profile has no current move.");
            p["UserId"] = J.C(old["UserId"]);
            move["MoveId"] = r.MoveId;
            foreach (var k in new[] { "MoveDate", "EffectiveStartDate" }) move[k] = J.Date(move[k]) is DateTimeOffset d ? J.Iso(d) : null;
            if (p["BankingDetails"] is not JsonArray) p["BankingDetails"] = new JsonArray();
            foreach (var bank in J.Objs(p["BankingDetails"]).Where(x => J.I(x["BankingDetailsId"]) <= 0)) bank["BankingDetailsId"] = r.S.NewId();
            r.S.FixAddresses(p);
            r.U["Profile"] = p;
            return p;
        });

        rt.Get("/api/CustomerProfile/MoveSummary", r =>
        {
            var move = r.U["Profile"]["CurrentMove"];
            var lump = move?["LumpSumInformation"];
            var home = lump?["HomeDestinationAddress"];
            var m = r.U["Move"];
            var budgets = J.Objs(r.U["MyServices"]).Select(x => x["Budget"]).Where(x => x != null).Concat(J.Objs(r.U["Budgets"])).ToList();
            return new JsonObject
            {
                ["CityName"] = J.C(home?["City"]?["CityName"]), ["RegionName"] = J.C(home?["Region"]?["RegionName"]),
                ["CountryName"] = J.C(home?["Country"]?["CountryName"]), ["PostalCode"] = J.C(home?["PostalCode"]),
                ["StreetAddress"] = J.C(home?["StreetAddress"]), ["MoveDate"] = J.C(move?["MoveDate"]),
                ["IsTaxApplicable"] = J.B(m["IsTaxApplicable"]),
                ["LumpSumAmount"] = J.D(m["LumpSumAmount"]) ?? 0, ["LumpSumPaymentAmount"] = J.D(m["LumpSumPaymentAmount"]) ?? 0,
                ["PersonalBudget"] = J.D(m["PersonalBudgetAmount"]) ?? 0,
                ["BudgetSpent"] = budgets.Sum(b => J.D(b["ActualPrice"]) ?? 0),
                ["BudgetSpentPlanned"] = budgets.Sum(b => J.D(b["PlannedPrice"]) ?? 0),
                ["ReadyForCalculation"] = lump != null && lump["CurrentAnnualSalary"] != null && lump["NewAnnualSalary"] != null
                    && lump["HomeOriginationAddress"]?["City"] != null && home?["City"] != null,
                ["PaymentStatus"] = J.I(m["PaymentStatus"])
            };
        });
    }

    static bool SameEmail(JsonObject u, JsonObject b) =>
        !string.IsNullOrWhiteSpace(J.S(b["Email"])) && string.Equals(J.S(u["Profile"]["Email"]), J.S(b["Email"]).Trim(), StringComparison.OrdinalIgnoreCase);
}
