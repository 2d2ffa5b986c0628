/*
 * Records no-access events for tasks. Inserting a record marked no-access first sets each task
 * listed in its Tag to status 3, then stores the record and returns its NoAccessId.
 * UpdateTaskAttempt raises each listed task's attempt count and links those tasks to the no-access
 * record in Map_Task_NoAccess. Id strings are parsed by ParseIds, which keeps only the integer
 * parts.
 */
using CalveLix.Data;
using CalveLix.Shared.Models.LMV;
using System;
using System.Collections.Generic;
using System.Globalization;

namespace CalveLix.Shared.Data.SharedLmvTM
{
    public static class TaskNoAccessData
    {
        public static int InsertNoAccess(TaskNoAccess noAccess)
        {
            if(noAccess.MarkNoAccess)
            DataService.ExecuteNonQuery("UPDATE Task SET TaskStatusID = 3 WHERE TaskID IN (" +
                string.Join(",", ParseIds(noAccess.Tag)) +
                ")");

            DataService.ExecuteInsert(noAccess);
            return noAccess.NoAccessId;
        } 
        public static void UpdateNoAccess(TaskNoAccess noAccess)
        {
            DataService.ExecuteUpdate(noAccess);
        }  
        public static TaskNoAccess GetSysNoAccessById(int noAccessId)
        {
            var noAssetAccess = DataService.ReadByPrimaryId<TaskNoAccess>(noAccessId);

            return noAssetAccess;
        }

        public static void UpdateTaskAttempt(string taskids, int noAccessId)
        {
            var ids = ParseIds(taskids);

            DataService.ExecuteNonQuery(
                "UPDATE Task SET AttemptCount = AttemptCount + 1 WHERE TaskID IN (" +
                string.Join(",", ids) +
                ")"
                );

            foreach(var tasks in ids)
            {
                // NOT EXISTS stops repeated calls from adding duplicate links, while the attempt
                // count above still rises on every call.
                DataService.ExecuteNonQuery(
                    $"INSERT INTO Map_Task_NoAccess (NoAccessId, TaskID) SELECT {noAccessId}, {tasks} WHERE NOT EXISTS (SELECT 1 FROM Map_Task_NoAccess WHERE NoAccessId = {noAccessId} AND TaskID = {tasks}) "
                    );
            }
        }

        /// <summary>
        /// Null yields an empty list and non-integer parts are skipped. For example, "4,,b,6" gives
        /// 4 and 6.
        /// </summary>
        private static List<long> ParseIds(string ids)
        {
            var result = new List<long>();
            if (ids == null)
                return result;

            foreach (var part in ids.Split(','))
            {
                long id;
                if (long.TryParse(part, NumberStyles.Integer, CultureInfo.InvariantCulture, out id))
                    result.Add(id);
            }

            return result;
        }
    }
}
