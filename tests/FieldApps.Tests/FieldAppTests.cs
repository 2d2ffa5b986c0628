// Tests of the field apps' library code (J20-J23) as a field app's head joins it (examples/FieldApp), against the backend stand-in.
using System.Diagnostics;
using System.Text.Json.Nodes;
using CalveLix.Data;
using EntityPhoto = CalveLix.Models.EntityPhoto;
using CalveLix.Shared;
using CalveLix.Shared.Api.Base;
using CalveLix.Shared.Data.IM;
using CalveLix.Shared.Data.SharedLmvTM;
using CalveLix.Shared.Models.IncidentManager;
using CalveLix.Shared.Models.LMV;
using CalveLix.Shared.Models.SharedLmvTM;
using CalveLix.Shared.Sync;
using FieldApp;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

namespace FieldApps.Tests
{
    /// <summary>
    /// Each test gets its own server process from the constructor, and Dispose kills it. The
    /// assembly disables test parallelization, so the static FieldHead, DataService and AppSettings
    /// state serves one test at a time, always on the one shared Folder.
    /// </summary>
    public class FieldAppTests : IDisposable
    {
        /// <summary>
        /// The folder name is keyed by the test process id, so every test of one run shares the
        /// folder while two runs at once do not.
        /// </summary>
        static readonly string Folder = Path.Combine(Path.GetTempPath(), "fieldapps-tests-" + Environment.ProcessId);
        readonly Process _server;
        readonly string _url;

        // A fresh backend stand-in (its seed state anew) for each test.
        public FieldAppTests()
        {
            // Start blocks until the server prints its listening line and gives the address with a
            // trailing slash, to which _fieldapps and api paths are appended.
            _server = TestSupport.BackendServer.Start(out _url);
        }

        /// <summary>
        /// Kill(true) ends the server's whole process tree, so nothing outlives the test.
        /// </summary>
        public void Dispose() => _server.Kill(true);

        /// <summary>
        /// Points the named app's head at the shared folder and this test's server, then signs in;
        /// a failed sign-in stops the test before any step.
        /// </summary>
        async Task Start(string app)
        {
            FieldHead.Start(app, Folder, _url);
            Assert.True((await FieldHead.SignInAsync("anna.hughes@example.com", "Train#2024")).Success);
        }

        /// <summary>
        /// The optional current task id is passed on to SyncAsync; every sync in these tests must
        /// end UpToDate.
        /// </summary>
        static async Task Sync(int? current = null) => Assert.Equal(SyncStatus.UpToDate, await FieldHead.SyncAsync(current));
        /// <summary>
        /// A null query result becomes an empty list, so counts and Assert.Empty work on tables
        /// with no rows.
        /// </summary>
        static List<int> Ints(string sql) => DataService.ExecuteQuery<int>(sql) ?? [];
        /// <summary>
        /// Fetches the server's record of what the field apps sent and returns the entry under key,
        /// such as Uploads or Incidents; it blocks on .Result.
        /// </summary>
        JsonNode Received(string key) => JsonNode.Parse(new HttpClient().GetStringAsync(_url + "_fieldapps").Result)![key]!;

        /// <summary>
        /// The test downloads tasks 1001 to 1003, completes one task and marks 1003 no-access. It
        /// then checks that one upload carries exactly those two tasks with photo, attribute and
        /// signature, and that only the untouched 1002 remains afterwards.
        /// </summary>
        [Fact]
        public async Task Lmv_SyncStoresTheUsersTasks_DataCallsChangeRows_UploadSendsAndClears()
        {
            await Start("lmv");
            await Sync();
            Assert.Equal([1001, 1002, 1003], Ints("SELECT TaskID FROM Task ORDER BY TaskID"));
            Assert.Equal([202], Ints("SELECT AssetTypeID FROM Asset_Type WHERE OrgID IS NULL"));
            Assert.Equal(2, Ints("SELECT ObservationID FROM Map_TaskObservation WHERE TaskID = 1001").Count);
            // A blank DueDate must not drop the task from AssetsData.TaskDetails.
            DataService.ExecuteNonQuery("UPDATE Task SET DueDate = '' WHERE TaskID = 1002");
            Assert.Contains(AssetsData.TaskDetails, t => t.TaskID == 1002);

            FieldSteps.CompleteTask();
            // The file name is read before the upload so the end of the test can check that the
            // photo file itself was deleted.
            var photo = DataService.ExecuteScalar<string>("SELECT ImageFileName FROM Entity_Photo");
            Assert.Equal(2, Ints("SELECT ResponseID FROM Asset_Response").Count);
            var noAccess = TaskNoAccessData.InsertNoAccess(new TaskNoAccess { EntityId = 1102, ReasonId = 1, TimeStamp = DateTime.Now, Comment = "Locked", Tag = "1003", MarkNoAccess = true });
            TaskNoAccessData.UpdateTaskAttempt("1003", noAccess);
            Assert.Equal([3], Ints("SELECT TaskStatusID FROM Task WHERE TaskID = 1003"));
            Assert.True(AppSettings.SyncData.HasPendingUploads());

            await Sync();
            var sent = Received("Uploads").AsArray().Single()!;
            // The ids are sorted before comparing, so the order in which the upload lists its
            // tasks does not matter.
            Assert.Equal([1001, 1003], sent["TaskIDs"]!.AsArray().Select(x => (int)x!).Order());
            var asset = sent["Upload"]!["Task"]!["Asset"]!;
            Assert.NotEmpty((string)asset["Photos"]![0]!["ImageContent"]!);
            Assert.Equal(51, (int)asset["AttributeValues"]![0]!["AssetAttributeID"]!);
            Assert.Equal(1001, (int)sent["Upload"]!["Signatures"]![0]!["TaskIDs"]![0]!);
            Assert.Equal([1002], Ints("SELECT TaskID FROM Task"));
            Assert.Empty(Ints("SELECT NoAccessId FROM Task_NoAccess UNION SELECT SignatureID FROM Signature UNION SELECT PhotoID FROM Entity_Photo"));
            Assert.False(File.Exists(Path.Combine(AppSettings.PicturesPath, photo)));
            Assert.False(AppSettings.SyncData.HasPendingUploads());
        }

        [Fact]
        public async Task Tm_SyncCompletesTwoTasksOnOneAsset_UploadLeavesNoRows()
        {
            // After two completions, a sync with 2001 as the current task sends the Tm upload yet
            // keeps both tasks on the device; only the next sync with no current task empties
            // every listed table.
            await Start("tm");
            await Sync();
            Assert.Equal([2001, 2004], Ints("SELECT TaskID FROM Task ORDER BY TaskID"));
            FieldSteps.CompleteTask();
            FieldSteps.CompleteTask();
            await Sync(2001);
            Assert.Equal("Tm", (string)Received("Uploads")[0]!["App"]);
            Assert.Equal([2001, 2004], Ints("SELECT TaskID FROM Task ORDER BY TaskID"));
            await Sync();
            Assert.Empty(Ints("SELECT TaskID FROM Task UNION SELECT AssetID FROM Asset UNION SELECT BuildingID FROM Building UNION SELECT TaskObsID FROM Map_TaskObservation UNION SELECT TaskObsID FROM Asset_Response"));
        }

        /// <summary>
        /// othersTask (1004 for lmv, 2002 for tm) is an id the server does not list for the user,
        /// and 9999 is one it never lists. A sync drops othersTask but keeps 9999 while it is the
        /// current task, then drops 9999 once the current task is 5555.
        /// </summary>
        [Theory, InlineData("lmv", 1004), InlineData("tm", 2002)]
        public async Task RemoveDeletedTasks_DropsTasksNoLongerTheUsers_KeepsTheCurrentOne(string app, int othersTask)
        {
            await Start(app);
            await Sync();
            var entity = Ints("SELECT EntityID FROM Task")[0];
            // Both rows are inserted through a separate connection with bound parameters, on the
            // entity of the first synced task and with TaskStatusID 0.
            using (var db = new SQLite.SQLiteConnection(AppSettings.DbPath))
                db.Execute("INSERT INTO Task (TaskID, EntityID, TaskStatusID) VALUES (?, ?, 0), (9999, ?, 0)", othersTask, entity, entity);
            await Sync(9999);
            Assert.Contains(9999, Ints("SELECT TaskID FROM Task"));
            Assert.DoesNotContain(othersTask, Ints("SELECT TaskID FROM Task"));
            await Sync(5555);
            Assert.DoesNotContain(9999, Ints("SELECT TaskID FROM Task"));
        }

        [Fact]
        public async Task Im_SyncStoresLookups_AnIncidentGoesUpWithItsPersonsAndPhotoAndIsRemoved()
        {
            // Sync must store two employees; the reported incident is then read back with its
            // rating and reporter before the upload.
            await Start("im");
            await Sync();
            Assert.Equal(2, IMUtil.Employees.Count);
            var id = FieldSteps.ReportIncident();
            var stored = IMUtil.GetIncident(id).Single();
            Assert.Equal(("Amber", 1), (stored.RAG, stored.ReportedByPersonID));
            var injured = IMUtil.GetMappedPersons(id, 2).Single();
            // InsertPerson given a person's existing MapID must hand back that same MappingID;
            // afterwards types 2 and 4 together hold two persons, and the upload sends both.
            Assert.Equal(injured.MappingID, IMUtil.InsertPerson(new Person { MapID = injured.MappingID, PersonID = (int)injured.PersonID!, PersonTypeID = 2 }, id, true));
            Assert.Equal(2, IMUtil.GetMappedPersons(id, 2, 4).Count);
            await Sync();
            var sent = Received("Incidents")[0]!["Incident"]!;
            Assert.Equal(2, sent["IncidentPersons"]!.AsArray().Count);
            Assert.NotEmpty((string)sent["IncidentPhotos"]![0]!["ImageBase64"]!);
            Assert.Empty(Ints("SELECT IncidentID FROM Incident_Reporting UNION SELECT MappingID FROM Map_Incident_Person UNION SELECT PhotoID FROM Entity_Photo"));
        }

        [Fact]
        public async Task Aa_DownloadStoresTasks_AnAuditIsBuiltAndSent()
        {
            await Start("aa");
            await Sync();
            Assert.Equal([3001, 3002], Ints("SELECT TaskID FROM Task ORDER BY TaskID"));
            // Building 611 gives its coordinates as one comma-joined string, while 612 has none
            // and gives null.
            Assert.Equal("-1.08,53.96", BuildingData.GetLongLatForBuilding(611));
            Assert.Null(BuildingData.GetLongLatForBuilding(612));
            var taskId = FieldSteps.AuditBuilding();
            Assert.Equal(2, BuildingData.GetAuditStatus(1612));
            Assert.True(AppSettings.SyncData.HasPendingUploads());
            // The upload must carry the TaskID that AuditBuilding returned, its completion
            // comment, one observation response and a photo; afterwards the device keeps only 3001
            // and no Asset rows.
            await Sync();
            var sent = Received("Uploads")[0]!["Upload"]!;
            var asset = sent["Building"]!["Assets"]![0]!;
            Assert.Equal((taskId, "Audit complete"), ((int)sent["TaskID"]!, (string)sent["CompletedComments"]));
            Assert.Single(asset["ObservationResponses"]!.AsArray());
            Assert.NotEmpty((string)asset["Photos"]![0]!["ImageContent"]!);
            Assert.Equal([3001], Ints("SELECT TaskID FROM Task"));
            Assert.Empty(Ints("SELECT AssetID FROM Asset"));
        }

        [Fact]
        public async Task Aa_AnAuditTheServerAlreadyHolds_IsClearedAsDone()
        {
            await Start("aa");
            await Sync();
            FieldSteps.AuditBuilding();
            // The first pending upload is sent directly, so the server already holds it when
            // UploadSync runs; the pending item must still be cleared as done.
            Assert.True((await AppSettings.SyncTaskService.SendCompletedTaskAsync(AppSettings.SyncData.UploadItems[0])).Success);
            AppSettings.SyncWrapper.UploadSync(null);
            Assert.False(AppSettings.SyncData.HasPendingUploads());
        }

        [Fact]
        public void NewRowsGiveTheirIds_PhotoUpdatesKeepTheirRow_DataServiceReadsAndDeletesById()
        {
            // No sign-in here. The expected ids 1 and 2 below rely on Task_NoAccess,
            // Map_Signature_Task and Entity_Photo holding no rows at this point.
            FieldHead.Start("lmv", Folder, _url);
            DataService.ExecuteNonQuery("INSERT INTO Task (TaskID, EntityID) VALUES (1, 7), (2, 7)");
            int NoAccess() => TaskNoAccessData.InsertNoAccess(new TaskNoAccess { EntityId = 7, ReasonId = 1, Tag = "1" });
            Assert.Equal((1, 2), (NoAccess(), NoAccess()));
            foreach (var t in new[] { 1, 2 })
                TaskSignatureData.InsertSignatureTask([t], new TaskSignature { SignatureBase = "x", SignedPerson = "A" });
            Assert.Equal([1, 2], Ints("SELECT SignatureID FROM Map_Signature_Task ORDER BY TaskID"));
            Assert.True(PhotoData.InsertPhoto(new EntityPhoto { EntityID = 7, ImageFileName = "a.jpg", TaskID = 1 }));
            // A second photo with the same ImageFileName leaves a single row, which now holds
            // TaskID 2.
            Assert.True(PhotoData.InsertPhoto(new EntityPhoto { EntityID = 7, ImageFileName = "a.jpg", TaskID = 2 }));
            Assert.Equal([2], Ints("SELECT TaskID FROM Entity_Photo"));
            // Updating PhotoID 1 changes the file name and keeps the one row;
            // GetAllPhotosByEntityId takes the entity id as a string.
            Assert.True(PhotoData.UpdatePhoto(new EntityPhoto { PhotoID = 1, EntityID = 7, ImageFileName = "b.jpg", TaskID = 2 }));
            Assert.Equal(("b.jpg", 2), PhotoData.GetAllPhotosByEntityId("7").Select(p => (p.ImageFileName, p.TaskID)).Single());
            DataService.ExecuteDelete<TaskNoAccess>(1);
            Assert.Equal([2], Ints("SELECT NoAccessId FROM Task_NoAccess"));
        }

        [Fact]
        public void ReportPagesGetTheReportAsWritten_AuthorizationMayCarryAScheme()
        {
            foreach (var app in FieldHead.Heads.Keys)
            {
                FieldHead.Start(app, Folder, _url);
                // The note holds &, +, % and a non-ASCII letter, and each head's report page, once
                // HTML-decoded, must show it unchanged in a table cell.
                var page = AppSettings.SyncTaskService.GetReportViewAsync("{\"TaskID\":1,\"Note\":\"Tap & valve + 5% = café\"}");
                Assert.Contains("<td>Tap & valve + 5% = café</td>", System.Net.WebUtility.HtmlDecode(page));
            }
            // An Authorization value with a scheme before the token must still let the call
            // succeed.
            var headers = new Dictionary<string, string> { ["Authorization"] = "Bearer 6f1c" };
            Assert.True(RESTService.CallAsync<bool>(RequestType.GET, "api/system/canconnect", optionalHeaders: headers).Result.Success);
        }
    }
}
