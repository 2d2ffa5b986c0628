// The change a user makes between two syncs, through the library's data calls, for each field app.
using CalveLix.Data;
using CalveLix.Models;
using CalveLix.Shared;
using CalveLix.Shared.Data.IM;
using CalveLix.Shared.Data.SharedLmvTM;
using CalveLix.Shared.Models;
using CalveLix.Shared.Models.IncidentManager;
using CalveLix.Shared.Models.SharedLmvTM;
using AA = CalveLix.Models.AssetAuditor;
using EntityPhoto = CalveLix.Models.EntityPhoto;

namespace FieldApp
{
    /// <summary>
    /// Each method expects FieldHead.Start and a sign-in first, since they use
    /// AppSettings.LocalUser and FieldHead.TakePhoto.
    /// </summary>
    public static class FieldSteps
    {
        /// <summary>
        /// Local time as dd/MM/yyyy HH:mm:ss, the day-first form the sync classes parse for their
        /// last sync date.
        /// </summary>
        static string Now => DateTime.Now.ToString("dd/MM/yyyy HH:mm:ss");

        // LMV and TM: answer the first task's observations, add a photo, a note and a signature, and complete it (0: no open task).
        public static int CompleteTask()
        {
            // Takes the lowest TaskID first, so the choice does not depend on list order.
            var task = AssetsData.TaskDetails.OrderBy(t => t.TaskID).FirstOrDefault();
            if (task == null) return 0;
            // This entity ID links the photo and the note below to the task's asset.
            var entityId = AssetsData.GetEntityIdByAssetId(task.AssetID);
            // A null observation list counts as empty; every observation gets the same Yes/Green
            // answer.
            foreach (var obs in AssetTask.GetTaskObservationData(task.TaskID) ?? [])
                AssetTask.SaveAssetResponseData(new Asset_Response { AssetID = task.AssetID, TaskObsID = obs.TaskObsID, Response = "{\"Values\":[{\"Value\":\"Yes\",\"RAGResult\":\"Green\"}]}", RAGResult = "Green" });
            PhotoData.InsertPhoto(new EntityPhoto { EntityID = entityId, ImageFileName = FieldHead.TakePhoto($"of task {task.TaskID}"), ImageExtension = "jpg", Timestamp = DateTime.Now, TaskID = task.TaskID });
            // The note takes the entity ID as a string, while the photo takes it as a number.
            NotesData.InsertNote(new Notes { EntityID = entityId.ToString(), Note = "Outlet flushed, temperature fine", Timestamp = DateTime.Now, TaskID = task.TaskID });
            // One signature row for a one-element task list, signed in the local user's name.
            TaskSignatureData.InsertSignatureTask(new[] { task.TaskID }, new TaskSignature { SignatureBase = "c2lnbmVk", SignedPerson = AppSettings.LocalUser.FullName, SignedDatetime = DateTime.Now });
            // Sets the status to Completed, with the current time for both time arguments.
            AssetTask.UpdateTask(task.TaskID, (int)CalveLix.Models.TaskStatus.Completed, "All checks passed", Now, Now);
            Console.WriteLine($"  completed task {task.TaskID} ({task.TaskPlanTitle}) on {task.AssetName}");
            return task.TaskID;
        }

        // IM: report an incident with the injured employee, a witness and a photo, ready to send.
        public static int ReportIncident()
        {
            // First() throws when a list is empty, so the IM reference data (a building, its site,
            // a severity, an incident type and an employee) must already be downloaded.
            var building = IMUtil.Buildings.First();
            // The site is the building's own, found by SiteID; the address fields below come from
            // both.
            var site = IMUtil.Sites.First(s => s.SiteID == building.SiteID);
            // InsertIncident returns the ID that the people and the photo below attach to.
            var id = IMUtil.InsertIncident(new Incident_Reporting
            {
                DateOfIncident = Now, SeverityTypeID = IMUtil.Severities.First().SeverityTypeID, RAG = "Amber", RegionID = site.RegionID, BuildingID = building.BuildingID,
                IncidentTypeID = IMUtil.IncidentTypes.First().IncidentTypeID, IncidentLocation = "Kitchen", Street = building.AddressLine2, Town = building.City, CountryCode = site.CountryCode,
                PostCode = building.Postcode, IncidentDesc = "Slipped on a wet floor", InjuriesSustained = "Bruised knee", ReportedByPersonID = AppSettings.LocalUser.PersonID,
                ReportedDate = Now, IncidentStatusID = 2, FirstAidTreatment = "Ice pack"
            });
            // The local user is the injured person when listed among the employees; otherwise the
            // first employee is used.
            var injured = IMUtil.Employees.FirstOrDefault(p => p.PersonID == AppSettings.LocalUser.PersonID) ?? IMUtil.Employees.First();
            // Sets the type on the employee object itself before it is inserted.
            injured.PersonTypeID = 2;
            IMUtil.InsertPerson(injured, id);
            // A new person, not taken from the employee list.
            IMUtil.InsertPerson(new Person { FullName = "Visitor Smith", Phone = "07000 000000", PersonTypeID = 4 }, id);
            // The IM photo keeps its timestamp as a string, unlike the DateTime used by the other
            // photos here.
            IMUtil.InsertPhoto(new CalveLix.Shared.Models.IncidentManager.EntityPhoto { ImageFileName = FieldHead.TakePhoto($"of incident {id}"), ImageExtension = "jpg", Timestamp = Now, IncidentID = id });
            Console.WriteLine($"  reported incident {id} at {building.BuildingName}");
            return id;
        }

        // Asset Auditor: start the first building's audit, add an asset with its observations answered and a photo, sign and end it (0: none).
        public static int AuditBuilding()
        {
            var b = BuildingData.Buildings.FirstOrDefault();
            // No building means there is nothing to audit.
            if (b == null) return 0;
            // Marks the audit as started, with status Process, by the building's entity ID.
            BuildingData.UpdateStartAudit(Now, (int)CalveLix.Models.TaskStatus.Process, b.EntityId);
            // First() throws unless at least one asset type and one asset space exist.
            var type = BuildingAssetsData.AssetTypeSpinner().First();
            // The name is the type plus the next count: a building with 2 assets of type Pump gets
            // Pump 3.
            var asset = new AA.Asset
            {
                Name = type.AssetTypeName + " " + (BuildingAssetsData.GetAssetTypeCount(b.BuildingId, type.AssetTypeID, type.AssetTypeName) + 1), Barcode = "AA-" + b.BuildingId,
                BuildingID = b.BuildingId, AssetTypeID = type.AssetTypeID, AssetSpaceID = BuildingAssetsData.AssetSpaceSpinner().First().AssetSpaceID, Description = "Found in the audit"
            };
            // asset.AssetID is read right after this call, so the lines below rely on the insert
            // having filled it in.
            BuildingAssetsData.InsertMapEntityAndAsset(new MapEntity { BuildingID = b.BuildingId, EntityType = "A" }, asset);
            var entityId = BuildingAssetsData.GetEntityIdByAssetId(asset.AssetID, b.BuildingId);
            // Same null-as-empty handling and Yes/Green answer as in CompleteTask.
            foreach (var o in BuildingAssetsData.GetAssetObservationData(asset.AssetID) ?? [])
                BuildingAssetsData.SaveAssetResponseData(new AA.Asset_ResponseAA { AssetID = asset.AssetID, ObservationID = o.ObservationID, Response = "{\"Values\":[{\"Value\":\"Yes\",\"RAGResult\":\"Green\"}]}", RAGResult = "Green" });
            // Has no TaskID here, unlike the task photo, so it is tied only to the asset's entity.
            PhotoData.InsertPhoto(new EntityPhoto { EntityID = entityId, ImageFileName = FieldHead.TakePhoto($"of {asset.Name}"), ImageExtension = "jpg", Timestamp = DateTime.Now });
            // The comments and the signature are keyed by the entity ID as a string.
            BuildingData.UpdateTaskComments(b.EntityId.ToString(), "Audit complete");
            BuildingData.UpdateTaskSignature(b.EntityId.ToString(), AppSettings.LocalUser.FullName, "c2lnbmVk");
            // Ends the audit with status Completed.
            BuildingData.UpdateEndAudit(Now, (int)CalveLix.Models.TaskStatus.Completed, b.EntityId);
            Console.WriteLine($"  audited {b.AddressLine1} (task {b.TaskID}): added {asset.Name}");
            // TaskID is a string on the building; int.Parse throws FormatException if it is not a
            // number.
            return int.Parse(b.TaskID);
        }
    }
}
