// Stand-in for the Manager app's backend: the API server, the e-learning server, the file viewer and the manager web pages, at one base URL.
using System.Globalization;
using System.Net;
using System.Text.Encodings.Web;
using System.Text.Json;
using System.Text.Json.Nodes;
using System.Text.Json.Serialization;

var builder = WebApplication.CreateBuilder(args);
builder.Logging.SetMinimumLevel(LogLevel.Warning);
if (builder.Configuration["urls"] == null) builder.WebHost.UseUrls("http://127.0.0.1:5080");
builder.Services.ConfigureHttpJsonOptions(o => o.SerializerOptions.DefaultIgnoreCondition = JsonIgnoreCondition.WhenWritingNull);
var app = builder.Build();
Seed = JsonNode.Parse(File.ReadAllText(builder.Configuration["seed"] ?? Path.Combine(AppContext.BaseDirectory, "seed.json")))!.AsObject();
var started = DateTime.Now;
foreach (var n in Arr("Notifications"))
    n["CreatedDatetime"] = started.AddMinutes(-(int)n["CreatedMinutesAgo"]!).ToString("yyyy-MM-ddTHH:mm:ss");

// API: sign in, password reset and the connection probe are open; the rest need the session cookie.
app.MapPost("api/account/mobilelogin/v1", async (HttpContext c) =>
{
    var f = await c.Request.ReadFormAsync();
    var u = FindUser(f["UserName"]);
    if (u == null || S(u, "Password") != f["Password"]) return Fail(ECUserAccountDoesNotExist, "Invalid email address or password");
    if (StateCode(u) is var code && code != 0) return Fail(code, "The account cannot sign in");
    var token = Guid.NewGuid().ToString("N");
    lock (Gate) Sessions[token] = u;
    c.Response.Cookies.Append(CookieName, token, new CookieOptions { HttpOnly = true, Path = "/" });
    return Ok(token);
});
app.MapPost("api/registration/registerpasswordreset/{email}", (string email) =>
{
    var u = Arr("Users").FirstOrDefault(x => Eq(S(x, "Email"), email));
    var code = u == null ? ECUserAccountDoesNotExist : StateCode(u);
    if (code == 0 && (int?)u!["IsLocalAccount"] == 0) code = ECPasswordResetFailed2;
    lock (Gate)
    {
        if (code == 0 && Resets.Any(r => Eq(S(r, "Email"), email))) code = ECPasswordResetFailed;
        if (code == 0) Resets.Add(new JsonObject { ["Email"] = email, ["At"] = DateTime.Now });
    }
    return code == 0 ? Ok(true) : Fail(code, "The password cannot be reset");
});
app.MapGet("api/system/canconnect", () => Ok(true));

var api = app.MapGroup("api").AddEndpointFilter(async (ctx, next) =>
    Me(ctx.HttpContext) == null ? Fail(401, "Unauthorized", 401) : await next(ctx));
api.MapGet("account/getloggedinusermobile/{ticks}", (HttpContext c) => Ok(Locked(() => Strip(Me(c)!, "Password"))));
api.MapGet("account/mobilelogoff", (HttpContext c) =>
{
    lock (Gate)
    {
        Logoffs.Add(new JsonObject { ["PersonID"] = Pid(Me(c)!), ["At"] = DateTime.Now });
        Sessions.Remove(c.Request.Cookies[CookieName]!);
    }
    c.Response.Cookies.Delete(CookieName);
    return Ok(true);
});
api.MapGet("mobilemanager/mytraining", (HttpContext c) =>
    Ok(Locked(() => Arr("Trainings").Where(t => (int)t["PersonID"]! == Pid(Me(c)!)).Select(t => Strip(t, "PersonID")).ToList())));
api.MapGet("mobilemanager/getnotification/{id:guid}", (HttpContext c, Guid id) =>
    Visible(Me(c)!, id) is { } n ? Ok(Model(n)) : Fail(API_ERRCODE_NOTIFICATIONPERMISSION, "No permission for this notification"));
api.MapGet("mobilemanager/getnotificationadditionaldata/{id:guid}", (HttpContext c, Guid id) =>
    Visible(Me(c)!, id) is { } n ? Ok(n["AdditionalData"]?.ToJsonString() ?? "{}") : Fail(API_ERRCODE_NOTIFICATIONPERMISSION, "No permission for this notification"));
api.MapPost("mobilemanager/getnotificationcontentdetails", (ContentQuery q) =>
{
    var contents = Arr("Contents").Where(x => q.Sys_NotificationContent?.FirstOrDefault(p => p.NotificationContentID == (int)x["NotificationContentID"]!) is { } p && Stale(p, x)).ToList();
    var templates = Arr("Templates").Where(x => q.Sys_NotificationTemplate?.FirstOrDefault(p => p.NotificationTemplateID == (int)x["NotificationTemplateID"]!) is { } p
        ? Stale(p, x) : contents.Any(y => (int)y["NotificationTemplateID"]! == (int)x["NotificationTemplateID"]!)).ToList();
    return Ok(new { Sys_NotificationContent = contents, Sys_NotificationTemplate = templates });
});
api.MapPost("mobilemanager/addappnotificationtoken", async (HttpContext c) =>
{
    var f = await c.Request.ReadFormAsync();
    lock (Gate)
    {
        var pid = Pid(Me(c)!);
        var row = Tokens.Select(t => t!.AsObject()).FirstOrDefault(t => (int)t["PersonID"]! == pid && S(t, "Token") == f["NotificationToken"]);
        if (row == null) Tokens.Add(row = new JsonObject { ["Id"] = Tokens.Count + 1, ["PersonID"] = pid, ["Token"] = f["NotificationToken"].ToString() });
        foreach (var k in new[] { "CreatedDatetime", "DeviceOs", "DeviceVersion", "DeviceName" }) row[k] = f[k].ToString();
        return Ok((int)row["Id"]!);
    }
});
api.MapPost("MobileManager/GetLatest", async (HttpContext c) =>
{
    var f = await c.Request.ReadFormAsync();
    var since = Since(f["LastSyncDate"]);
    var (me, now) = (Me(c)!, DateTime.Now);
    var items = Arr("Notifications").Where(n => Ids(n).Contains(Pid(me))
        && DateTime.Parse(S(n, "CreatedDatetime")!, CultureInfo.InvariantCulture) is var t && t > since && t <= now).Select(Model).ToList();
    return Ok(new { MobileNotifications = items, Alert = Seed["Alert"], LastSyncDate = now.ToString("dd/MM/yyyy HH:mm:ss", CultureInfo.InvariantCulture) });
});

// E-learning: the course page hands out a token per course run; traces come back with it.
app.MapGet("system/canconnect", () => Ok(true));
app.MapGet("training/iscoursecomplete", (int personId, int courseId) => Ok(Locked(() => Training(personId, courseId) is { } t && S(t, "Result") == "Completed")));
app.MapPost("scorm/trace", async (HttpContext c) =>
{
    var data = (await c.Request.ReadFormAsync())["data"].ToString();
    lock (Gate)
    {
        if (!Guid.TryParse(c.Request.Headers.Authorization, out var token) || !CourseTokens.TryGetValue(token, out var run))
            return Fail(401, "Unknown course token", result: false);
        var passed = Passed(data);
        Traces.Add(new JsonObject { ["Token"] = token, ["PersonID"] = run.Person, ["CourseId"] = run.Course, ["Passed"] = passed, ["Data"] = data, ["At"] = DateTime.Now });
        if (Training(run.Person, run.Course) is { } t && S(t, "Result") != "Completed")
        {
            t["Result"] = passed ? "Completed" : "In Progress";
            if (passed) t["CompletionDate"] = DateTime.Now.ToString("dd/MM/yyyy", CultureInfo.InvariantCulture);
        }
        return Ok(true);
    }
});
app.MapGet("Account/TakeCourseByUserID", (int courseID, string userEmail) =>
{
    var u = FindUser(userEmail);
    lock (Gate)
    {
        if (u == null || Training(Pid(u), courseID) is not { } t) return Html("<!DOCTYPE html><html><body><h1>Course not available</h1></body></html>", 404);
        var token = Guid.NewGuid();
        CourseTokens[token] = (Pid(u), courseID);
        var report = Arr("Notifications").FirstOrDefault(n => (int)n["NotificationTypeId"]! == 3 && Ids(n).Contains(Pid(u)) && S(n["Pairs"], "CourseId") == courseID.ToString());
        string Trace(bool complete, bool pass) => Js(new
        {
            functiontype = 1,
            Data = new
            {
                Authorization = token, CourseId = courseID,
                Trace = Js(new Dictionary<string, string> { ["cmi.suspend_data"] = Js(new { _progress = complete ? "100" : "50", _isComplete = complete, _status = !complete ? "incomplete" : pass ? "passed" : "failed", _isPassed = pass, _score = pass ? 90 : complete ? 30 : 0, _isAssessmentComplete = complete }) }),
                SuccessCheckString = new[] { "_isComplete\\\":true" }
            }
        });
        var buttons = new List<(string, string)> { ("Save progress", Trace(false, false)), ("Finish (pass)", Trace(true, true)), ("Finish (fail)", Trace(true, false)),
            ("Help", Js(new { functiontype = 2, Data = new { Title = "Help", Message = "Answer every question, then press Finish." } })) };
        if (report != null) buttons.Add(("Certificate", Js(new { functiontype = 3, Data = new { NotificationId = Guid.Parse(S(report, "NotificationId")!) } })));
        var title = WebUtility.HtmlEncode(S(t, "CourseTitle"));
        return Html($"<!DOCTYPE html><html><head><meta charset=\"utf-8\"><title>{title}</title></head><body><h1>{title}</h1>{S(Seed["Courses"], courseID.ToString())}"
            + string.Concat(buttons.Select(b => $"<button data-message=\"{WebUtility.HtmlEncode(b.Item2)}\" onclick=\"externalJavascriptAdapter(this.dataset.message)\">{b.Item1}</button>")) + "</body></html>");
    }
});

// File viewer and manager pages.
app.MapGet("filestore/{name}", (string name) => S(Seed["Files"], name) is { } b64 ? Ok(b64) : Fail(404, "File not found", 404));
app.MapGet("pages/{name}", (string name) => S(Seed["Pages"], name) is { } html ? Html(html) : Html("<!DOCTYPE html><html><body><h1>Page not found</h1></body></html>", 404));
app.MapGet("_state", () => Locked(() => new { Tokens = Tokens.DeepClone(), Traces = Traces.DeepClone(), Logoffs = Logoffs.DeepClone(), Resets = Resets.DeepClone(), Sessions = Sessions.Count }));
MapFieldApps(app, api);

app.Lifetime.ApplicationStarted.Register(() => Console.WriteLine("listening " + string.Join(" ", app.Urls)));
app.Run();

record Prim(int NotificationContentID, int NotificationTemplateID, string? LastUpdateDateTime);
record ContentQuery(List<Prim>? Sys_NotificationContent, List<Prim>? Sys_NotificationTemplate);

partial class Program
{
    // The ResponseErrorCode values the app's password reset reads, and its notification permission code.
    const int ECPasswordResetFailed = 1, ECPasswordResetFailed2 = 2, ECUserAccountDoesNotExist = 4,
        ECAccountLocked = 5, ECAccountRetired = 6, ECAccountNotActive = 7, API_ERRCODE_NOTIFICATIONPERMISSION = 2831;
    const string CookieName = "ManagerSession";
    static JsonObject Seed = null!;
    static readonly object Gate = new();
    static readonly Dictionary<string, JsonObject> Sessions = new();
    static readonly Dictionary<Guid, (int Person, int Course)> CourseTokens = new();
    static readonly JsonArray Tokens = new(), Traces = new(), Logoffs = new(), Resets = new();

    static partial void MapFieldApps(WebApplication app, RouteGroupBuilder api);

    static IResult Ok(object? result) => Results.Json(new { Success = true, ErrorCode = 0, Result = result });
    static IResult Fail(int code, string message, int status = 200, object? result = null) =>
        Results.Json(new { Success = false, ErrorCode = code, Message = message, Result = result }, statusCode: status);
    static IResult Html(string html, int status = 200) => Results.Content(html, "text/html", null, status);
    static string Js(object o) => JsonSerializer.Serialize(o, new JsonSerializerOptions { Encoder = JavaScriptEncoder.UnsafeRelaxedJsonEscaping });
    static T Locked<T>(Func<T> f) { lock (Gate) return f(); }
    static DateTime Since(string? d) => DateTime.TryParse(d, CultureInfo.InvariantCulture, DateTimeStyles.None, out var t) ? t : DateTime.MinValue;

    static IEnumerable<JsonObject> Arr(string key) => Seed[key]!.AsArray().Select(n => n!.AsObject());
    static string? S(JsonNode? n, string key) => n?[key]?.ToString();
    static bool Eq(string? a, string? b) => !string.IsNullOrEmpty(a) && string.Equals(a, b, StringComparison.OrdinalIgnoreCase);
    static int Pid(JsonObject user) => (int)user["PersonID"]!;
    static IEnumerable<int> Ids(JsonObject n) => n["PersonIDs"]!.AsArray().Select(x => (int)x!);
    static JsonObject Strip(JsonObject row, string key) { var o = row.DeepClone().AsObject(); o.Remove(key); return o; }

    static JsonObject? Me(HttpContext c)
    {
        lock (Gate) return c.Request.Cookies.TryGetValue(CookieName, out var t) && Sessions.TryGetValue(t!, out var u) ? u : null;
    }

    static JsonObject? FindUser(string? name) => Arr("Users").FirstOrDefault(u => Eq(S(u, "Email"), name) || Eq(S(u, "UniqueNo"), name));

    static int StateCode(JsonObject u) => (bool?)u["AccountLocked"] == true ? ECAccountLocked
        : S(u, "PersonStatus") == "Retired" ? ECAccountRetired : S(u, "PersonStatus") == "Not Activated" ? ECAccountNotActive : 0;

    static JsonObject? Training(int personId, int courseId) =>
        Arr("Trainings").FirstOrDefault(t => (int)t["PersonID"]! == personId && (int)t["CourseId"]! == courseId);

    static JsonObject? Visible(JsonObject user, Guid id) =>
        Arr("Notifications").FirstOrDefault(n => Guid.Parse(S(n, "NotificationId")!) == id && Ids(n).Contains(Pid(user)));

    // Html_Source data is not sent with the list: the app fetches it through getnotificationadditionaldata.
    static JsonObject Model(JsonObject n) => new()
    {
        ["NotificationId"] = S(n, "NotificationId"), ["Title"] = S(n, "Title"), ["Description"] = S(n, "Description"), ["Tag"] = S(n, "Tag"),
        ["NotificationTypeId"] = (int)n["NotificationTypeId"]!, ["CreatedDatetime"] = S(n, "CreatedDatetime"),
        ["JsonAdditionalKeyValuePairs"] = n["Pairs"]!.ToJsonString(),
        ["AdditionalData"] = (int)n["NotificationTypeId"]! == 6 ? null : n["AdditionalData"]?.ToJsonString()
    };

    static bool Stale(Prim have, JsonObject row) => have.LastUpdateDateTime == null
        || DateTime.Parse(have.LastUpdateDateTime, CultureInfo.InvariantCulture) < DateTime.Parse(S(row, "LastUpdateDateTime")!, CultureInfo.InvariantCulture);

    static bool Passed(string trace)
    {
        try { return JsonNode.Parse(JsonNode.Parse(trace)?["cmi.suspend_data"]?.GetValue<string>() ?? "{}")?["_isPassed"]?.GetValue<bool>() == true; }
        catch (JsonException) { return false; }
    }
}
