// Runs one field app (lmv, tm, im or aa) against the backend at MANAGER_SERVER_URL: a new database, sign in, sync, one change, sync again.
using CalveLix.Data;
using CalveLix.Shared;
using CalveLix.Shared.Data.IM;
using CalveLix.Shared.Data.SharedLmvTM;
using CalveLix.Shared.Sync;
using FieldApp;

// Exits with 2 on a bad app name or an empty URL, and with 1 when sign-in or either sync fails; a
// sync counts as good only when it reports UpToDate. After the change, it checks that no uploads
// are pending and that the server's report page for the new id carries the received marker. Both
// checks must hold for exit code 0.
var app = args.FirstOrDefault()?.ToLowerInvariant();
var url = Environment.GetEnvironmentVariable("MANAGER_SERVER_URL");
if (app == null || !FieldHead.Heads.ContainsKey(app) || string.IsNullOrEmpty(url))
{
    Console.Error.WriteLine("usage: MANAGER_SERVER_URL=http://127.0.0.1:5080/ FieldApp lmv|tm|im|aa [email password]");
    return 2;
}
FieldHead.Start(app, Path.Combine(Path.GetTempPath(), "fieldapp-" + app), url.TrimEnd('/') + "/");
var signIn = await FieldHead.SignInAsync(args.ElementAtOrDefault(1) ?? "anna.hughes@example.com", args.ElementAtOrDefault(2) ?? "Train#2024");
if (!signIn.Success)
{
    Console.WriteLine($"sign in failed: {signIn.Message}");
    return 1;
}
Console.WriteLine($"{app}: signed in as {AppSettings.LocalUser.FullName}; database {AppSettings.DbPath}");

if (!await Sync("first sync")) return 1;
Console.WriteLine("downloaded: " + (app switch
{
    "im" => $"{IMUtil.Employees?.Count} people, {IMUtil.Buildings?.Count} buildings, {IMUtil.IncidentTypes?.Count} incident types",
    "aa" => string.Join("; ", BuildingData.Buildings.Select(b => $"task {b.TaskID} at {b.AddressLine1} ({b.Health})")),
    _ => string.Join("; ", AssetsData.TaskDetails.Select(t => $"task {t.TaskID} {t.TaskPlanTitle} on {t.AssetName}"))
}));

Console.WriteLine("change:");
// Each step returns the id of the task or incident it changed. A 0 means this user had nothing
// left to change, and the program treats that as success.
var id = app switch { "im" => FieldSteps.ReportIncident(), "aa" => FieldSteps.AuditBuilding(), _ => FieldSteps.CompleteTask() };
if (id == 0)
{
    Console.WriteLine("  no open task left for this user");
    return 0;
}
Console.WriteLine($"pending uploads: {AppSettings.SyncData.HasPendingUploads()}");
if (!await Sync("second sync")) return 1;
var pending = AppSettings.SyncData.HasPendingUploads();
Console.WriteLine($"pending uploads: {pending}");
// The lookup takes a small JSON object keyed by IncidentID for im and by TaskID otherwise, for
// example {"TaskID":7}. A null result becomes empty, so the Contains check below reads as not
// received.
var page = AppSettings.SyncTaskService.GetReportViewAsync(app == "im" ? $"{{\"IncidentID\":{id}}}" : $"{{\"TaskID\":{id}}}") ?? "";
var received = page.Contains("Received by the server");
Console.WriteLine($"report page for {(app == "im" ? "incident" : "task")} {id}: {(received ? "received by the server" : "not received")}");
var count = await AppSettings.SyncTaskService.GetNewTaskCountAsync(AppSettings.SyncSettings.LastSyncDateFormatted);
Console.WriteLine($"new tasks since the last sync: {count.Result}");
return !pending && received ? 0 : 1;

async Task<bool> Sync(string what)
{
    var status = await FieldHead.SyncAsync();
    Console.WriteLine($"{what}: {status}{(status == SyncStatus.UpToDate ? "" : " " + SyncService.Instance.LastException)}");
    return status == SyncStatus.UpToDate;
}
