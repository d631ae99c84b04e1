// Stand-in for the Telvolia API backend (ASP.NET Web API 2) and Google's Places/Geocoding web services, for running PrineZa here.
using System.Text.Json.Nodes;
using System.Text.RegularExpressions;

namespace TelvoliaApi;

/// <summary>The backend, started on a URL with fresh state from seed.json</summary>
public sealed class Backend : IDisposable
{
    readonly WebApplication app;

    Backend(WebApplication app)
    {
        this.app = app;
        Url = app.Urls.First().TrimEnd('/');
    }

    /// <summary>The actual root, e.g. http://127.0.0.1:43817</summary>
    public string Url { get; }

    public static Backend Start(string url = "http://127.0.0.1:0")
    {
        var builder = WebApplication.CreateSlimBuilder(new WebApplicationOptions { ContentRootPath = AppContext.BaseDirectory });
        builder.Logging.ClearProviders();
        builder.WebHost.UseUrls(url);
        builder.Services.AddSingleton<IHostLifetime, NoSignals>();
        var app = builder.Build();
        var store = new Store(Path.Combine(AppContext.BaseDirectory, "seed.json"));

        // the client sends "api/MyServices//": one slash each, none at the end
        app.Use((c, next) =>
        {
            var p = Regex.Replace(c.Request.Path.Value ?? "/", "/{2,}", "/");
            c.Request.Path = p.Length > 1 ? p.TrimEnd('/') : p;
            return next(c);
        });
        app.UseRouting();

        var rt = new Router(app, store);
        Api.MapAccount(rt);
        Api.MapMove(rt);
        Api.MapCatalog(rt);
        Api.MapGoogle(rt);
        app.MapFallback((HttpContext c) => Router.Error(404, $"No HTTP resource was found that matches the request URI '{c.Request.Path}'."));

        app.StartAsync().GetAwaiter().GetResult();
        return new Backend(app);
    }

    public void Dispose()
    {
        app.StopAsync().GetAwaiter().GetResult();
        ((IDisposable)app).Dispose();
    }
}

/// <summary>Leaves Ctrl+C and SIGTERM to the process that hosts the backend (a test run, or Program)</summary>
sealed class NoSignals : IHostLifetime
{
    public Task WaitForStartAsync(CancellationToken cancellationToken) => Task.CompletedTask;
    public Task StopAsync(CancellationToken cancellationToken) => Task.CompletedTask;
}

/// <summary>One request: its body, route and query values, and the signed-in user (null when anonymous)</summary>
sealed record Req(HttpContext C, string Body, Store S, JsonObject U)
{
    JsonNode json;

    public int Id => int.Parse((string)C.Request.RouteValues["id"]);
    public string Q(string k) => C.Request.Query[k].ToString();
    public JsonNode Json => json ??= Parse();
    public JsonObject Obj => Json as JsonObject ?? throw J.Bad("The request is invalid.");
    public JsonArray L(string k) => Store.L(U, k);
    public int MoveId => Store.MoveId(U);

    JsonNode Parse()
    {
        try { return JsonNode.Parse(Body, new JsonNodeOptions { PropertyNameCaseInsensitive = true }); }
        catch (System.Text.Json.JsonException) { throw J.Bad("The request is invalid."); }
    }
}

/// <summary>Maps handlers: reads the body, checks the bearer token, runs one request at a time, answers JSON or HttpError</summary>
sealed class Router(WebApplication app, Store s)
{
    const string JSON = "application/json; charset=utf-8";
    static readonly System.Text.Json.JsonSerializerOptions Relaxed = new() { Encoder = System.Text.Encodings.Web.JavaScriptEncoder.UnsafeRelaxedJsonEscaping };

    public void Get(string p, Func<Req, object> h, bool anon = false) => Map("GET", p, h, anon);
    public void Post(string p, Func<Req, object> h, bool anon = false) => Map("POST", p, h, anon);
    public void Put(string p, Func<Req, object> h) => Map("PUT", p, h, false);
    public void Delete(string p, Func<Req, object> h) => Map("DELETE", p, h, false);

    void Map(string verb, string pattern, Func<Req, object> h, bool anon) =>
        app.MapMethods(pattern, [verb], async (HttpContext c) =>
        {
            var body = await new StreamReader(c.Request.Body).ReadToEndAsync();
            lock (s)
            {
                try
                {
                    JsonObject u = null;
                    if (!anon)
                    {
                        var a = c.Request.Headers.Authorization.ToString();
                        u = s.UserByToken(a.StartsWith("Bearer ", StringComparison.OrdinalIgnoreCase) ? a[7..].Trim() : null)
                            ?? throw new HttpErr(401, "Authorization has been denied for this request.");
                    }
                    return h(new Req(c, body, s, u)) switch
                    {
                        null => Results.Ok(),
                        IResult r => r,
                        JsonNode n => Results.Text(n.ToJsonString(Relaxed), JSON),
                        var x => Results.Text(x is bool b ? (b ? "true" : "false") : Convert.ToString(x, J.Inv), JSON)
                    };
                }
                catch (HttpErr e) { return Error(e.Status, e.Message, e.Type); }
                catch (Exception e) { return Error(500, "An error has occurred.", e.GetType().FullName, e.Message); }
            }
        });

    public static IResult Error(int status, string message, string type = null, string exceptionMessage = null)
    {
        var o = new JsonObject { ["Message"] = message };
        if (exceptionMessage != null) o["ExceptionMessage"] = exceptionMessage;
        if (type != null) o["ExceptionType"] = type;
        return Results.Text(o.ToJsonString(Relaxed), JSON, null, status);
    }
}
