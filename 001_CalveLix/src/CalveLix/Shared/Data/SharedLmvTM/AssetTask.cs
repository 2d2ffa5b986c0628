/*
 * Data access for tasks attached to assets and for the responses recorded against each task
 * observation. A task reaches an asset through Map_Entity, which ties the task's EntityID to an
 * AssetID. An observation reaches a task through Map_TaskObservation, whose TaskObsID keys the
 * responses. Saving or deleting a response first looks up an existing ResponseID for the asset and
 * TaskObsID pair, so a pair that already has a response is updated, not given a second row. Status
 * changes, sign-off and signatures are written directly to their tables.
 */
using System;
using System.Collections.Generic;
using CalveLix.Data;
using CalveLix.Models;
using CalveLix.Shared.Models;
using CalveLix.Shared.Models.SharedLmvTM;

namespace CalveLix.Shared.Data.SharedLmvTM
{
    public static class AssetTask
    {
        public static List<AssetTaskObservation> GetTaskObservationData(int taskID)
        {
            // ObservationID is qualified because both joined tables hold it; the unprefixed
            // columns come from whichever table has them.
            var data = DataService.ExecuteQuery<AssetTaskObservation>(
                $"SELECT MTO.ObservationID, Observation, ResponseList, AssetTypeID, TaskObsID  " +
                $"FROM Map_TaskObservation MTO INNER JOIN Asset_Observation AO ON MTO.ObservationID = AO.ObservationID " +
                $"WHERE MTO.TaskID = {taskID}");
            return data;
        }

        public static void DeleteTaskResponseData(Asset_Response response)
        {
            // A ResponseID of 0 means no response is stored, so there is nothing to delete.
            // Otherwise the found ID is set on response before it goes to ExecuteDelete.
            var dataResponse = CheckTaskResponseAvailable(response.AssetID, response.TaskObsID);

            if (dataResponse == 0)
                return;

            response.ResponseID = dataResponse;
            DataService.ExecuteDelete(response);
        }

        public static int CheckTaskResponseAvailable(int assetID, int taskObsID)
        {
            // Any exception from the scalar query also yields 0, the same value that means no
            // response is stored.
            try
            {
                return DataService.ExecuteScalar<int>($"SELECT ResponseID FROM Asset_Response WHERE AssetID = {assetID} AND TaskObsID ={taskObsID};");
            }
            catch  
            {
                return 0;
            }
        }

        public static List<Asset_Response> GetResponseByAssetId(int assetID)
        {
            var data = DataService.ExecuteQuery<Asset_Response>($"SELECT * FROM Asset_Response WHERE AssetID = {assetID}");
            return data ?? new List<Asset_Response>();
        }

        public static List<TaskView> GetTasks(int assetID)
        {
            // The WHERE on ME.assetId turns the LEFT JOIN into an inner one, so tasks with no
            // Map_entity row are left out.
            var data = DataService.ExecuteQuery<TaskView>($"SELECT T.TaskID,T.TaskPlanTitle, TaskDescription, T.Priority, T.DueDate,TaskStatusID " +
                                                          $"FROM Task T " +
                                                          $"lEFT JOIN Map_entity ME ON T.EntityID = ME.EntityID " +
                                                          $"WHERE ME.assetId = {assetID}");
            return data ?? new List<TaskView>();
        }

        public static void SaveAssetResponseData(Asset_Response response)
        {
            var dataResponse = CheckTaskResponseAvailable(response.AssetID, response.TaskObsID);

            // If no response is stored, insert; otherwise reuse the stored ResponseID and update
            // that row.
            if (dataResponse == 0)
            {
                DataService.ExecuteInsert(response);
            }
            else
            {
                response.ResponseID = dataResponse;
                DataService.ExecuteUpdate(response);
            }
        }

        public static void UpdateTask(int taskID, int taskStatusID, string completionComments, string startedDateTime, string CompletedDateTime)
        {
            // IFNULL keeps an existing Started value, so only the first call sets the start time.
            // CompletionComment and Completed are overwritten on every call.
            DataService.ExecuteNonQuery($"UPDATE Task SET taskStatusID = {taskStatusID}, Started = IFNULL(Started,'{startedDateTime?.Replace("'", "''")}'), CompletionComment = '{completionComments?.Replace("'", "''")}', Completed = '{CompletedDateTime?.Replace("'", "''")}' WHERE TaskID={taskID};");
        }

        public static void UpdateAssetTaskNoAccess(int assetID, string dateTime)
        {
            // Sets every task of the asset's entity that is not at status 2 to status 3, with
            // Started and Completed both set to dateTime. Tasks already at status 2 are left
            // unchanged.
            DataService.ExecuteNonQuery($"UPDATE Task SET TaskStatusID = 3, Started = '{dateTime?.Replace("'", "''")}', Completed = '{dateTime?.Replace("'", "''")}' WHERE TaskStatusID != 2 AND EntityID = (SELECT EntityID FROM Map_Entity WHERE AssetID = {assetID})");
        }

        public static int GetTaskRemainCount(int assetID)
        {
             // Counts the asset's tasks whose status is not 2. As in GetTasks, the WHERE on
             // ME.AssetID drops tasks that have no mapping.
             return DataService.ExecuteScalar<int>($"SELECT COUNT(t.taskid) AS Counter FROM Task T LEFT JOIN Map_Entity ME ON T.EntityID = ME.EntityID WHERE T.TaskStatusID != 2 AND ME.AssetID={assetID};");
        }

        public static string GetTaskComment(int taskID)
        {
            return DataService.ExecuteScalar<string>($"Select CompletionComment FROM Task WHERE TaskID={taskID}");
        }

        public static void UpdateTaskSignOff(int assetID)
        {
            // LIMIT 1 picks one EntityID when the asset has several Map_Entity rows, and every
            // task of that entity gets signoff = 1.
            DataService.ExecuteNonQuery($"UPDATE Task SET signoff = 1 WHERE EntityID=" +
                                            $"(SELECT M.EntityID " +
                                            $"FROM Map_Entity M " +
                                            $"WHERE M.AssetID = {assetID} " +
                                            $"LIMIT 1); ");
        }

        public static bool CheckTaskAvailability(int TaskId)
        {
            var result =  DataService.ExecuteScalar<int>($"SELECT COUNT(*) FROM TASK WHERE TaskID={TaskId}");
            return result > 0;
         }

        public static CalveLix.Models.TaskStatus GetTasksStatus(int taskID)
        {
            var data = DataService.ExecuteQuery<IntCast>($"SELECT TaskStatusID AS PropInt FROM Task T WHERE T.TaskID = {taskID}");
            // A null result falls back to NotStarted; otherwise the first row's integer is cast to
            // TaskStatus.
            return data == null ? CalveLix.Models.TaskStatus.NotStarted : (CalveLix.Models.TaskStatus)data[0].PropInt;
        }

        public static Signature GetSignature(int id)
        {
            return DataService.ReadByPrimaryId<Signature>(id);
        }

        public static void SaveSignature(Signature signature)
        {
            DataService.ExecuteInsert(signature);
        }

        public static void UpdateSignature(Signature signature)
        {
            DataService.ExecuteUpdate(signature);
        }
    }
}
