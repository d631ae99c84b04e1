// Stand-in for the Telvolia API backend (ASP.NET Web API 2) and Google's Places/Geocoding web services, for running PrineZa here.
using System.Security.Cryptography;
using System.Text;
using System.Text.Json.Nodes;
using System.Text.RegularExpressions;

namespace TelvoliaApi;

static partial class Api
{
    /// <summary>Google's Places (nearby search, details) and Geocoding web services over the seeded places and cities</summary>
    public static void MapGoogle(Router rt)
    {
        rt.Get("/maps/api/place/nearbysearch/json", r =>
        {
            // Any non-blank key passes here; Google also rejects keys that are invalid or not
            // enabled for the Places API.
            if (string.IsNullOrWhiteSpace(r.Q("key"))) return Denied();
            // "lat,lng"
            var p = r.Q("location").Split(',');
            if (p.Length != 2 || !double.TryParse(p[0], J.Inv, out var lat) || !double.TryParse(p[1], J.Inv, out var lng)
                || !double.TryParse(r.Q("radius"), J.Inv, out var radius))
                return Status("INVALID_REQUEST");
            var types = (r.Q("types") + "|" + r.Q("type")).Split('|', StringSplitOptions.RemoveEmptyEntries);
            var found = J.Objs(r.S["places"])
                .Select(x => (x, d: Distance(lat, lng, (double)J.D(x["lat"]), (double)J.D(x["lng"]))))
                .Where(t => types.Contains(J.S(t.x["type"])) && t.d <= radius).OrderBy(t => t.d)
                .Select(t => (JsonNode)new JsonObject
                {
                    ["id"] = Convert.ToHexString(SHA1.HashData(Encoding.UTF8.GetBytes(J.S(t.x["place_id"])))).ToLowerInvariant(),
                    ["place_id"] = J.C(t.x["place_id"]), ["name"] = J.C(t.x["name"]),
                    ["vicinity"] = string.Join(",", J.S(t.x["address"]).Split(',').Take(2)),
                    ["rating"] = J.C(t.x["rating"]), ["types"] = new JsonArray(J.S(t.x["type"])), ["geometry"] = Geometry(t.x["lat"], t.x["lng"])
                }).ToList();
            // Every match within the radius comes back in one response, whereas Google's Nearby
            // Search gives at most 20 results a page with a next_page_token for the rest.
            return new JsonObject { ["html_attributions"] = new JsonArray(), ["results"] = J.A(found), ["status"] = found.Count > 0 ? "OK" : "ZERO_RESULTS" };
        }, anon: true);

        rt.Get("/maps/api/place/details/json", r =>
        {
            if (string.IsNullOrWhiteSpace(r.Q("key"))) return Denied();
            if (string.IsNullOrWhiteSpace(r.Q("placeid"))) return Status("INVALID_REQUEST");
            var x = J.Objs(r.S["places"]).FirstOrDefault(x => J.S(x["place_id"]) == r.Q("placeid"));
            if (x == null) return Status("NOT_FOUND");
            // open_now uses the server's local hour and every weekday gets the same hours, whereas
            // Google works from the place's own time zone and its per-day opening periods.
            int open = J.I(x["hours"][0]), close = J.I(x["hours"][1]), hour = DateTime.Now.Hour;
            string At(int h) => DateTime.Today.AddHours(h % 24).ToString("h:mm tt", J.Inv);
            var days = Enum.GetValues<DayOfWeek>().Skip(1).Append(DayOfWeek.Sunday)
                .Select(d => (JsonNode)$"{d}: {(close - open >= 24 ? "Open 24 hours" : $"{At(open)} – {At(close)}")}");
            return new JsonObject
            {
                ["html_attributions"] = new JsonArray(),
                ["result"] = new JsonObject
                {
                    ["place_id"] = J.C(x["place_id"]), ["name"] = J.C(x["name"]), ["formatted_address"] = J.C(x["address"]),
                    ["formatted_phone_number"] = J.C(x["phone"]), ["rating"] = J.C(x["rating"]),
                    ["opening_hours"] = new JsonObject { ["open_now"] = hour >= open && hour < close, ["weekday_text"] = J.A(days) },
                    ["website"] = J.C(x["website"]), ["geometry"] = Geometry(x["lat"], x["lng"])
                },
                ["status"] = "OK"
            };
        }, anon: true);

        rt.Get("/maps/api/geocode/json", r =>
        {
            // No key is asked for here, unlike Google's Geocoding API, which answers
            // REQUEST_DENIED when the key is missing.
            var text = r.Q("address");
            if (string.IsNullOrWhiteSpace(text)) return Status("INVALID_REQUEST");
            bool Has(JsonNode name) => Regex.IsMatch(text, $@"\b{Regex.Escape(J.S(name))}\b", RegexOptions.IgnoreCase);
            var city = J.Objs(r.S["cities"]).Where(c => Has(c["CityName"])).Select(c =>
            {
                var region = J.Find(r.S["regions"], "RegionId", J.I(c["RegionId"]), "region");
                var country = J.Find(r.S["countries"], "CountryId", J.I(region["CountryId"]), "country");
                int score = (Has(region["RegionName"]) || Has(region["ShortForm"]) ? 2 : 0) + (Has(country["CountryName"]) ? 1 : 0);
                return (c, region, country, score);
            }).OrderByDescending(t => t.score).ThenByDescending(t => J.S(t.c["CityName"]).Length).FirstOrDefault();
            if (city.c == null) return Status("ZERO_RESULTS");
            return new JsonObject
            {
                ["results"] = new JsonArray(new JsonObject
                {
                    ["formatted_address"] = $"{J.S(city.c["CityName"])}, {J.S(city.region["ShortForm"])}, {J.S(city.country["CountryName"])}",
                    ["geometry"] = Geometry(city.c["Lat"], city.c["Lng"]), ["place_id"] = $"city-{J.I(city.c["CityId"])}",
                    ["types"] = new JsonArray("locality", "political")
                }),
                ["status"] = "OK"
            };
        }, anon: true);
    }

    static JsonObject Status(string status) => new() { ["results"] = new JsonArray(), ["status"] = status };

    static JsonObject Denied() => new()
    {
        ["error_message"] = "You must use an API key to authenticate each request to Google Maps Platform APIs.",
        ["results"] = new JsonArray(), ["status"] = "REQUEST_DENIED"
    };

    static JsonObject Geometry(JsonNode lat, JsonNode lng) => new() { ["location"] = new JsonObject { ["lat"] = J.C(lat), ["lng"] = J.C(lng) } };

    /// <summary>Great-circle distance in metres (haversine)</summary>
    static double Distance(double lat1, double lng1, double lat2, double lng2)
    {
        double R(double d) => d * Math.PI / 180;
        var a = Math.Pow(Math.Sin(R(lat2 - lat1) / 2), 2) + Math.Cos(R(lat1)) * Math.Cos(R(lat2)) * Math.Pow(Math.Sin(R(lng2 - lng1) / 2), 2);
        return 2 * 6371000 * Math.Asin(Math.Sqrt(a));
    }
}
