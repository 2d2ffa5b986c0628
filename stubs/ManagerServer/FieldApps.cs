// Stand-in for the field apps' backend: LMV, TM, IM and Asset Auditor task sync, and their report pages on the file viewer.
using System.Globalization;
using System.Net;
using System.Text.Json;
using System.Text.Json.Nodes;

partial class Program
{
    // The server error codes the field apps' sync reads (already complete, no permission); Asset Auditor has its own pair.
    static readonly Dictionary<string, (int Done, int NoPerm)> FieldCodes = new() { ["Lmv"] = (15112, 15114), ["Tm"] = (15182, 15184), ["Aa"] = (15312, 15314) };
    const int IMAlreadyComplete = 15251;
    static JsonObject Field = null!;
    static readonly Dictionary<string, JsonObject> Completed = new();
    static readonly JsonArray Uploads = new(), Incidents = new();

    static partial void MapFieldApps(WebApplication app, RouteGroupBuilder api)
    {
        Field = JsonNode.Parse(File.ReadAllText(app.Configuration["fieldseed"] ?? Path.Combine(AppContext.BaseDirectory, "fieldapps.json")))!.AsObject();
        foreach (var a in FieldCodes.Keys)
            foreach (var t in FArr(Field[a], "Tasks")) t["Assigned"] = DateTime.Now.AddMinutes(-(int)t["AssignedMinutesAgo"]!);
        foreach (var (a, route, send) in new[] { ("Lmv", "task/MonitoringVisit/GetLatest/V1", "task/MonitoringVisit/SendCompleted/V2"),
            ("Tm", "task/TaskManager/GetLatest/V1", "task/TaskManager/SendCompleted/v1"), ("Aa", "task/assetauditor/GetLatest", "task/assetauditor/SendCompleted") })
        {
            api.MapPost(route, async (HttpContext c) => { return await Latest(c, a); });
            api.MapPost(send, (HttpContext c, JsonObject u) => Send(c, a, u));
        }
        api.MapPost("Task/IncidentManager/GetLatest", async (HttpContext c) =>
        {
            var full = Since((await c.Request.ReadFormAsync())["LastSyncDate"]) == DateTime.MinValue;
            var r = new JsonObject { ["LastSyncDate"] = Now() };
            foreach (var k in new[] { "Persons", "Sites", "Buildings", "SysPersonTypes", "SysIncidentTypes", "SysIncidentSeveritys", "SysCountries" })
                r[k] = full ? Field["Im"]![k]!.DeepClone() : new JsonArray();
            return Ok(r);
        });
        api.MapPost("task/IncidentManager/SendCompleted", (HttpContext c, JsonObject u) =>
        {
            lock (Gate)
            {
                var pid = Pid(Me(c)!);
                var key = $"{pid}:{u["IncidentID"]}:{u["ReportedDate"]}";
                if (Incidents.Any(i => S(i, "Key") == key)) return Fail(IMAlreadyComplete, "The incident was already received", result: false);
                Incidents.Add(new JsonObject { ["Key"] = key, ["PersonID"] = pid, ["ServerIncidentID"] = Incidents.Count + 1, ["Incident"] = u.DeepClone() });
                return Ok(true);
            }
        });
        api.MapGet("task/NewTaskCount/{date}", (HttpContext c, string date) => Locked(() =>
            Ok(FieldCodes.Keys.Sum(a => Open(a, Pid(Me(c)!)).Count(t => (DateTime)t["Assigned"]! > Since(date))))));
        app.MapPost("Pages/AssetAuditor/Index.aspx", async (HttpContext c) => { return await Report(c, "Task report"); });
        app.MapPost("Pages/IncidentReporting/Index.aspx", async (HttpContext c) => { return await Report(c, "Incident report"); });
        app.MapGet("_fieldapps", () => Locked(() => new JsonObject { ["Uploads"] = Uploads.DeepClone(), ["Incidents"] = Incidents.DeepClone() }));
    }

    static IEnumerable<JsonObject> FArr(JsonNode? n, string key) => n![key]!.AsArray().Select(x => x!.AsObject());
    static JsonObject Find(JsonNode? n, string key, string id, JsonNode? v) => FArr(n, key).First(x => x[id]!.ToString() == v!.ToString()).DeepClone().AsObject();
    static string Now() => DateTime.Now.ToString("dd/MM/yyyy HH:mm:ss", CultureInfo.InvariantCulture);
    static List<JsonObject> Open(string app, int pid) => FArr(Field[app], "Tasks").Where(t => (int)t["PersonID"]! == pid && !Completed.ContainsKey($"{app}:{t["TaskID"]}")).ToList();
    static JsonArray Lookup(string group, string key, bool full) => full ? Field[group]![key]!.DeepClone().AsArray() : new JsonArray();

    // The user's open tasks assigned after LastSyncDate that the device lacks, and the device's ids that are no longer open for the user.
    static async Task<IResult> Latest(HttpContext c, string app)
    {
        var f = await c.Request.ReadFormAsync();
        var since = Since(f["LastSyncDate"]);
        var have = f["TaskIDs"].Select(x => int.Parse(x!)).ToHashSet();
        lock (Gate)
        {
            var me = Me(c)!;
            var open = Open(app, Pid(me));
            var tasks = open.Where(t => (DateTime)t["Assigned"]! > since && !have.Contains((int)t["TaskID"]!)).ToList();
            var r = app == "Aa" ? AaItems(tasks, since == DateTime.MinValue) : LmvTmItems(me, tasks, since == DateTime.MinValue);
            r["RemoveTasks"] = new JsonArray(have.Where(id => open.All(t => (int)t["TaskID"]! != id)).Select(id => (JsonNode)id).ToArray());
            r["LastSyncDate"] = Now();
            return Ok(r);
        }
    }

    static JsonObject LmvTmItems(JsonObject me, List<JsonObject> tasks, bool full)
    {
        var s = Field["LmvTm"];
        var assets = tasks.Select(t => t["AssetID"]!.ToString()).ToHashSet();
        var r = new JsonObject
        {
            ["Tasks"] = new JsonArray(tasks.Select(t =>
            {
                var a = Find(s, "Assets", "AssetID", t["AssetID"]);
                var b = Find(s, "Buildings", "BuildingID", a["BuildingID"]);
                b["Site"] = Find(s, "Sites", "SiteID", b["SiteID"]);
                a["Building"] = b;
                return (JsonNode)new JsonObject
                {
                    ["TaskID"] = t["TaskID"]!.DeepClone(), ["EntityID"] = a["EntityID"]!.DeepClone(), ["TaskStatusID"] = t["TaskStatusID"]?.DeepClone(),
                    ["Priority"] = t["Priority"]?.DeepClone(), ["DueDate"] = S(t, "DueDate"), ["DueTime"] = S(t, "DueTime"), ["OrgID"] = me["OrgID"]?.DeepClone(),
                    ["AssignedTo"] = Pid(me), ["AssignedDateTime"] = ((DateTime)t["Assigned"]!).ToString("dd/MM/yyyy HH:mm:ss", CultureInfo.InvariantCulture),
                    ["TaskTitle"] = S(t, "TaskTitle"), ["TaskDescription"] = S(t, "TaskDescription"),
                    ["MappedAssetEntity"] = new JsonObject { ["EntityID"] = a["EntityID"]!.DeepClone(), ["AssetID"] = a["AssetID"]!.DeepClone(), ["BuildingID"] = b["BuildingID"]!.DeepClone(), ["EntityType"] = "A", ["Asset"] = a }
                };
            }).ToArray()),
            ["MapTaskObservations"] = new JsonArray(tasks.SelectMany(t => t["Observations"]!.AsArray().Select((o, i) =>
                (JsonNode)new JsonObject { ["TaskObsID"] = (int)t["TaskID"]! * 10 + i + 1, ["TaskID"] = t["TaskID"]!.DeepClone(), ["ObservationID"] = o!.DeepClone() })).ToArray()),
            ["AssetAttributeValues"] = new JsonArray(FArr(s, "AssetAttributeValues").Where(v => assets.Contains(v["AssetID"]!.ToString())).Select(v => v.DeepClone()).ToArray()),
            ["AssetSample"] = new JsonArray(FArr(s, "AssetSample").Where(v => assets.Contains(v["AssetID"]!.ToString())).Select(v => v.DeepClone()).ToArray())
        };
        foreach (var k in new[] { "OrgLookups", "AssetObservation", "AssetType", "EntitySchematic", "AssetSpace", "AssetArea", "NoAccessReason", "SysDocumentType" })
            r[k] = Lookup("LmvTm", k, full);
        return r;
    }

    static JsonObject AaItems(List<JsonObject> tasks, bool full)
    {
        var r = new JsonObject
        {
            ["Tasks"] = new JsonArray(tasks.Select(t => (JsonNode)new JsonObject
            {
                ["TaskID"] = t["TaskID"]!.DeepClone(), ["EntityID"] = t["EntityID"]!.DeepClone(), ["TaskStatusID"] = t["TaskStatusID"]?.DeepClone(),
                ["Priority"] = t["Priority"]?.DeepClone(), ["DueDate"] = S(t, "DueDate"), ["DueTime"] = S(t, "DueTime"),
                ["MappedEntityBuilding"] = new JsonObject { ["EntityID"] = t["EntityID"]!.DeepClone(), ["BuildingID"] = t["BuildingID"]!.DeepClone(), ["AssetID"] = 0, ["EntityType"] = "B",
                    ["Building"] = Find(Field["Aa"], "Buildings", "BuildingID", t["BuildingID"]) }
            }).ToArray())
        };
        foreach (var k in new[] { "AssetType", "EntitySchematic", "AssetSpace", "NoAccessReason" })
            r[k] = Lookup("Aa", k, full);
        return r;
    }

    // A completed task (with its associated tasks and the tasks an attempt marked no access) is kept, so later downloads drop it.
    static IResult Send(HttpContext c, string app, JsonObject u)
    {
        var task = app == "Aa" ? u : u["Task"] as JsonObject;
        var ids = new List<int>();
        if (task != null) ids.Add((int)task["TaskID"]!);
        ids.AddRange(task?["AssociatedTasks"]?.AsArray().Select(x => (int)x!["TaskID"]!) ?? []);
        foreach (var at in u["Attempts"]?.AsArray() ?? [])
            if ((bool?)at!["MarkNoAccess"] == true) ids.AddRange((S(at, "Tag") ?? "").Split(',', StringSplitOptions.RemoveEmptyEntries).Select(x => int.Parse(x.Trim())));
        lock (Gate)
        {
            var pid = Pid(Me(c)!);
            if (ids.Any(id => FArr(Field[app], "Tasks").All(t => (int)t["TaskID"]! != id || (int)t["PersonID"]! != pid)))
                return Fail(FieldCodes[app].NoPerm, "The task is not assigned to you", result: false);
            if (ids.Any(id => Completed.ContainsKey($"{app}:{id}"))) return Fail(FieldCodes[app].Done, "The task is already complete", result: false);
            foreach (var id in ids) Completed[$"{app}:{id}"] = u;
            Uploads.Add(new JsonObject { ["App"] = app, ["PersonID"] = pid, ["TaskIDs"] = new JsonArray(ids.Select(i => (JsonNode)i).ToArray()), ["Upload"] = u.DeepClone() });
            return Ok(true);
        }
    }

    // The report web form: renders the posted report JSON as a page, with whether its task or incident has reached the server.
    static async Task<IResult> Report(HttpContext c, string title)
    {
        JsonObject? o;
        try { o = JsonNode.Parse((await c.Request.ReadFormAsync())["report"].ToString()) as JsonObject; }
        catch (JsonException) { o = null; }
        if (o == null) return Html("<!DOCTYPE html><html><body><h1>No report data</h1></body></html>", 400);
        string E(object? x) => WebUtility.HtmlEncode(x?.ToString() ?? "");
        var received = Locked(() => o["TaskID"] is { } id ? Completed.Keys.Any(k => k.EndsWith(":" + id)) : Incidents.Any(i => S(i!["Incident"], "IncidentID") == S(o, "IncidentID")));
        var rows = string.Concat(o.Select(p => $"<tr><th>{E(p.Key)}</th><td>{(p.Value is JsonArray a ? a.Count + " item(s)" : E(p.Value))}</td></tr>"));
        return Html($"<!DOCTYPE html><html><head><meta charset=\"utf-8\"><title>{title}</title></head><body><h1>{title}</h1><p>{(received ? "Received by the server" : "Not yet received by the server")}</p><table>{rows}</table></body></html>");
    }
}
