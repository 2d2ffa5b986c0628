/*
 * Keeps a local copy of training courses in the Training table. It tracks course sessions through
 * CourseAuthorization, CourseUserLog and UserCourseStatus rows keyed by authorization token. New
 * course ids are inserted, and a stored course whose Result differs from the incoming one is set
 * to In Progress unless it is already Completed. Course ids can be collected by authorization
 * status, and a course can be marked completed with a timestamp. Deleting a course's upload items
 * clears its training row, logs and authorizations.
 */
using CalveLix.Data;
using CalveLix.Shared.Models;
using CalveLix.Shared.Models.Manager;
using System;
using System.Collections.Generic;
using System.Linq;
using Xamarin.Essentials;

namespace CalveLix.Shared.Data
{
    public static class TrainingData
    {
        public static void InsertTraining(IEnumerable<TrainingTable> trainings)
        {
            var courseDetailIds = GetCourseIds();

            foreach (var training in trainings)
            {
                // A null id list counts as no stored courses, so every training is inserted. The
                // ids are read once before the loop, so a course id repeated within one batch is
                // inserted each time.
                if (courseDetailIds != null ? !courseDetailIds.Select(x => x.PropInt).Contains(training.CourseId) : true)
                {
                    DataService.ExecuteNonQuery($"INSERT INTO Training (CourseId, CourseTitle, AssignedBy, RenewalPeriodName, CourseTypeName, RenewalDate, CompletionDate, Result) VALUES ({training.CourseId}, '{training.CourseTitle.OverrideSingleQuote().DefaultSql()}', '{training.AssignedBy.OverrideSingleQuote().DefaultSql()}', '{training.RenewalPeriodName}', '{training.CourseTypeName.OverrideSingleQuote().DefaultSql()}', '{training.RenewalDate}', '{training.CompletionDate}', '{training.Result?.Replace("'", "''")}');");
                }
                else if (TrainingStatus(training.CourseId)?.ToLower() != training.Result?.ToLower())
                {
                    UpdateTrainingStatus(training.CourseId);
                }
            }
        }

        public static string TrainingStatus(int courseId)
        {
            return DataService.ExecuteScalar<string>($"SELECT Result FROM Training WHERE CourseId = {courseId}");
        }

        public static bool CompletedCourseExists() {
            return DataService.ExecuteScalar<int>("SELECT COUNT(*) FROM Training WHERE Result == 'Completed'") > 0;
        }

        public static void UpdateTrainingStatus(int courseId)
        {
            DataService.ExecuteNonQuery($"UPDATE Training SET Result = 'In Progress' WHERE CourseId = {courseId} AND Result != 'Completed' ");
        }

        public static List<IntCast> GetCourseIds()
        {
           return DataService.ExecuteQuery<IntCast>("SELECT CourseId AS PropInt FROM Training");
        }
        public static IEnumerable<Training> GetTrainings()
        {
            return DataService.ExecuteQuery<Training>("SELECT CourseId, CourseTitle, CourseTypeName, RenewalDate, CompletionDate, Result FROM Training") ?? new List<Training>();
        }

        public static Training TrainingDetail(int courseId)
        {
            var query = DataService.ExecuteQuery<Training>($"SELECT CourseId, CourseTitle, AssignedBy, RenewalPeriodName, CourseTypeName, RenewalDate, CompletionDate, Result FROM Training WHERE CourseId = {courseId}");

            if(query == null)
            {
                return null;
            }

            return query.FirstOrDefault();
        }

        public static void InsertOrReplaceCourseAuthorization(CourseAuthorization courseAuthorization)
        {
            DataService.ExecuteInsertOrReplace(courseAuthorization);
        }

        public static void UpdateCourseAuthorization(Guid token, UserCourseStatus userStatus)
        {
            // Rows already at status 2 or 3 are not changed, so once a token reaches either status
            // it stays there.
            DataService.ExecuteNonQuery($"UPDATE CourseAuthorization SET UserCourseStatusId = {(int)userStatus} WHERE AuthorizationToken = '{token}' AND UserCourseStatusId NOT IN (2, 3)");
        }

        public static CourseUserLog GetScormTrace(int courseId)
        {
            // Returns the newest log entry across all of the course's authorizations, or null when
            // there is none.
            var query = DataService.ExecuteQuery<CourseUserLog>($"SELECT ca.AuthorizationToken, cul.Tag, cul.CreatedDateTime FROM CourseAuthorization ca INNER JOIN CourseUserLog cul ON cul.AuthorizationToken = ca.AuthorizationToken WHERE CourseId = {courseId} ORDER BY cul.CreatedDateTime DESC LIMIT 1");
           
            if(query == null)
            {
                return null;
            }

            return query.FirstOrDefault();
        }

        public static void InsertCourseUserLog(CourseUserLog courseUserLog)
        {
            DataService.ExecuteInsert(courseUserLog);
        }

        public static void InsertUserCourseStatus(Guid authorizationToken) {
            // INSERT OR REPLACE overwrites any row that conflicts on a unique key and stamps it
            // with the current local time.
            DataService.ExecuteNonQuery($"INSERT OR REPLACE INTO UserCourseStatus(AuthorizationToken, LastUpdateDateTime) VALUES('{authorizationToken}', '{DateTime.Now.ToString("yyyy-MM-ddTHH:mm:ss.fff")}');");
        }

        public static void DeleteUploadItems(Guid? authorizationToken = null, int courseId = 0)
        {
            // Without a course id, the course is looked up from the token. If none is found,
            // courseId stays 0 and the deletes below target course 0.
            if(courseId == 0)
            {
                var authResult = DataService.ExecuteQuery<IntCast>($"SELECT CourseId AS PropInt FROM CourseAuthorization WHERE AuthorizationToken = '{authorizationToken}' ")?.FirstOrDefault();
                if (authResult != null)
                {
                    courseId = authResult.PropInt;
                }
            }

            DataService.ExecuteNonQuery($"DELETE FROM Training WHERE CourseId = {courseId}");
            // Logs must go before authorizations, because this subquery finds the course's tokens
            // through CourseAuthorization rows.
            DataService.ExecuteNonQuery($"DELETE FROM CourseUserLog WHERE AuthorizationToken IN (SELECT AuthorizationToken FROM CourseAuthorization WHERE CourseId = {courseId})");
            DataService.ExecuteNonQuery($"DELETE FROM CourseAuthorization WHERE CourseId = {courseId}");
        }

        /// <summary>
        /// Joins the enum values into an IN list, so statuses whose values are 2 and 3 give "2, 3".
        /// GROUP BY returns each course once.
        /// </summary>
        public static List<int> GetCourseIds(params UserCourseStatus[] userCourseStatus)
        {
            var status = string.Empty;
            foreach (var stat in userCourseStatus)
            {
                if (status == string.Empty){

                    status = ((int)stat).ToString();
                }
                else {
                    status += $", {((int)stat).ToString()}";
                }
            }


            var courseIds = DataService.ExecuteQuery<IntCast>("SELECT CourseId AS PropInt FROM CourseAuthorization WHERE UserCourseStatusId IN ("+ status +") GROUP BY CourseId");

            return courseIds?.Select(x => x.PropInt).ToList() ?? new List<int>();
        }

        public static void CourseCompleted(int courseId)
        {
            // The completion date is written as dd/MM/yyyy HH:mm, unlike the ISO-style stamp used
            // for UserCourseStatus.
            DataService.ExecuteNonQuery($"UPDATE Training SET Result = 'Completed', CompletionDate ='{DateTime.Now.ToString("dd/MM/yyyy HH:mm", System.Globalization.CultureInfo.InvariantCulture)}' WHERE CourseId = {courseId}");
        }
    }
}
