/*
 * Static data-access helpers for buildings, their tasks and no-access reasons, each call going
 * through DataService, which opens a new SQLite connection per operation. The task update methods
 * share one pattern: fetch the task row for an entity through GetTaskByEntityId, return silently
 * if there is none, change fields, then write the whole row back with ExecuteUpdate. Start, end
 * and no-access updates also insert a task trace before that write. Queries are built by
 * interpolating integer ids into SQL text.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;

using CalveLix.Models.AssetAuditor;
using CalveLix.Models.Report;

namespace CalveLix.Data
{
    public static class BuildingData
    {
        /// <summary>
        /// Any exception from the primary-key read becomes null, so a caller cannot tell a missing
        /// building from a database failure.
        /// </summary>
        public static Building GetBuilding(int id)
        {
            try
            {
                return DataService.ReadByPrimaryId<Building>(id);
            }
            catch
            {
                return null;
            }
        }

        /// <summary>
        /// ExecuteQuery returns null rather than an empty list when no rows come back, so this
        /// property is null for an empty table.
        /// </summary>
        public static List<Models.EntitySchematic> GetAllSchematics =>
            DataService.ExecuteQuery<Models.EntitySchematic>("SELECT * FROM Entity_Schematic");

        public static void UpdateBuilding(Building building) => DataService.ExecuteUpdate(building);

        /// <summary>
        /// Does nothing if entityId is not a whole number or no task row matches it.
        /// </summary>
        public static void UpdateTaskComments(string entityId, string comments)
        {
            var task = GetTaskByEntityId(entityId);
            if (task == null) return;
            task.CompletionComment = comments;
            DataService.ExecuteUpdate(task);
        }

        public static void UpdateTaskSignature(string entityId, string signedPerson, string signatureBase64)
        {
            var task = GetTaskByEntityId(entityId);
            if (task == null) return;
            task.SignedPerson = signedPerson;
            task.SignatureBase64 = signatureBase64;
            DataService.ExecuteUpdate(task);
        }

        /// <summary>
        /// The trace is inserted before the row is written, so a trace can exist even if
        /// ExecuteUpdate then throws.
        /// </summary>
        public static void UpdateStartAudit(string startAudit, int taskStatusID, int entityID)
        {
            var task = GetTaskByEntityId(entityID.ToString());
            if (task == null) return;
            task.Started = startAudit;
            task.TaskStatusID = taskStatusID;
            Shared.TaskTrace.InsertTrace(task.TaskID, Shared.TaskTrace.EnumDBAction.Update, null);
            DataService.ExecuteUpdate(task);
        }

        public static void UpdateEndAudit(string endAudit, int taskStatusID, int entityID)
        {
            var task = GetTaskByEntityId(entityID.ToString());
            if (task == null) return;
            task.Completed = endAudit;
            task.TaskStatusID = taskStatusID;
            Shared.TaskTrace.InsertTrace(task.TaskID, Shared.TaskTrace.EnumDBAction.Complete, null);
            DataService.ExecuteUpdate(task);
        }

        /// <summary>
        /// Started and Completed both get the same timestamp, so a no-access task is recorded as
        /// ending the moment it starts.
        /// </summary>
        public static void UpdateTaskWithNoAccess(string endTimeStamp, int taskStatusID, string comments, int entityID)
        {
            var task = GetTaskByEntityId(entityID.ToString());
            if (task == null) return;
            task.Completed = endTimeStamp;
            task.Started = endTimeStamp;
            task.TaskStatusID = taskStatusID;
            task.CompletionComment = comments;
            Shared.TaskTrace.InsertTrace(task.TaskID, Shared.TaskTrace.EnumDBAction.NoAccess, null);
            DataService.ExecuteUpdate(task);
        }

        /// <summary>
        /// Returns -1 on any exception, a value outside the 1 to 3 status codes that Buildings maps
        /// to labels.
        /// </summary>
        public static int GetAuditStatus(int entityID)
        {
            try
            {
                var status = DataService.ExecuteScalar<int>($"SELECT TaskStatusID FROM Task WHERE EntityID = {entityID};");
                return status;
            }
            catch (Exception)
            {
                return -1;
            }
        }

        /// <summary>
        /// Null when no task matches, because ExecuteQuery gives null for an empty result.
        /// </summary>
        public static TaskSchedule GetTaskStartEnd(int entityID)
            => DataService.ExecuteQuery<TaskSchedule>(
                $"SELECT Started, Completed FROM task WHERE EntityID = {entityID}")?.FirstOrDefault();

        /// <summary>
        /// Health is 'Completed' for status 2 or 3, 'Started' for 1, and 'Yet to Start' otherwise,
        /// including NULL. Reserved is 1 only when Priority is 2. Completed is 1 whenever the
        /// Completed column is non-null. NoAccess is 1 when an Entity_NoAccess row exists. For
        /// example, status 3 with a NULL Completed column gives Health 'Completed' but Completed 0.
        /// </summary>
        public static List<BuildingList> Buildings
        {
            get
            {
                var statement = new StringBuilder();
                statement.Append("SELECT B.BuildingID, M.EntityID, AddressLine1, AddressLine2, City, Postcode, DueDate, DueTime, T.TaskID,");
                statement.Append("CASE WHEN TaskStatusID == 2 OR TaskStatusId == 3 THEN 'Completed' WHEN TaskStatusID == 1 THEN 'Started' ELSE 'Yet to Start' END [Health],");
                statement.Append("CASE WHEN Priority == 2 THEN 1 ELSE 0 END Reserved,");
                statement.Append("CASE WHEN Completed IS NULL THEN 0 ELSE 1 END Completed,");
                statement.Append("CASE WHEN N.reasonId IS NOT NULL THEN 1 ELSE 0 END NoAccess ");
                statement.Append("FROM Building B ");
                statement.Append("INNER JOIN Map_Entity M ON M.BuildingID = B.BuildingID ");
                statement.Append("INNER JOIN Task T ON T.EntityID = M.EntityID ");
                statement.Append("LEFT JOIN Entity_NoAccess N ON N.EntityID = T.EntityID");

                var result = DataService.ExecuteQuery<BuildingList>(statement.ToString());
                // A null result becomes an empty list, so this property never returns null.
                return result?.OrderBy((s) => s.AddressLine1).ToList() ?? new List<BuildingList>();
            }
        }

        public static List<Models.NoAccessReason> NoAccessReasons =>
            DataService.ExecuteQuery<Models.NoAccessReason>("SELECT * FROM sys_NoAccessReasons ORDER BY ReasonDescription");

        public static Models.EntityNoAccess GetNoAccessReasonByEntityId(int entityId) =>
            DataService.ExecuteQuery<Models.EntityNoAccess>($"SELECT * FROM Entity_NoAccess WHERE EntityID = '{entityId}'")
                ?.FirstOrDefault();

        public static string GetLongLatForBuilding(int buildingId) 
            => DataService.ExecuteScalar<string>($"SELECT Longlat FROM Building WHERE BuildingID = '{buildingId}'");

        /// <summary>
        /// Null for a non-numeric id or no matching row. SingleOrDefault throws if two task rows
        /// share the entity id.
        /// </summary>
        public static TaskReport GetTaskReportByEntityID(string entityID)
            => int.TryParse(entityID, out var id)
                ? DataService.ExecuteQuery<TaskReport>("SELECT " +
                                                       "TaskID, " +
                                                       "EntityID, " +
                                                       "TaskStatusID, " +
                                                       "Priority AS Priority, " +
                                                       "CompletionComment " +
                                                       "FROM Task " +
                                                       $"WHERE EntityID = {id}")
                                                       ?.SingleOrDefault()
                : null;

        /// <summary>
        /// Every task update method above gets its row from here. A non-numeric id gives null, and
        /// more than one matching task makes SingleOrDefault throw, which propagates to those
        /// callers.
        /// </summary>
        public static Models.TaskTable GetTaskByEntityId(string entityID) =>
            int.TryParse(entityID, out var id)
                ? DataService.ExecuteQuery<Models.TaskTable>($"SELECT * FROM Task WHERE EntityID = {id} ORDER BY DueDate")?.SingleOrDefault()
                : null;
    }
}
