/*
 * Handles training calls. The course list comes from the default server, while completion checks
 * and trace uploads go to AppSettings.AppSpecificConfig.ElearningUrl. SendCompletedCourseAsync
 * first probes that server with CanConnect, then posts the trace with the token as the
 * Authorization header. Whenever the upload cannot be confirmed, it records the token through
 * TrainingData.InsertUserCourseStatus.
 */
using System;
using System.Collections.Generic;
using System.Net.Http;
using System.Threading.Tasks;
using CalveLix.Shared.Api.Base;
using CalveLix.Shared.Data;
using CalveLix.Shared.Models.Manager;

namespace CalveLix.Shared.Api
{
    public static class ManagerService
    {
        private const string WEBMETHOD_MYTRAINING = "api/mobilemanager/mytraining";
        private const string WEBMETHOD_CANCONNECT = "system/canconnect";
        private const string WEBMETHOD_SENDCOMPLETED = "scorm/trace";
        private const string WEBMETHOD_ISCOURSECOMPLETE = "training/iscoursecomplete?PersonID={0}&CourseID={1}";

        public static async Task<ServiceResponse<IEnumerable<TrainingTable>>> GetMyTrainingAsync()
        {
            return await RESTService.CallAsync<IEnumerable<TrainingTable>>(RequestType.GET, WEBMETHOD_MYTRAINING);
        }

        public static async Task<ServiceResponse<bool>> GetIsCourseComplete(int courseId)
        {
            // PersonID comes from AppSettings.LocalUser, so a local user must be set first.
            // PersonID 42 and courseId 7 give "training/iscoursecomplete?PersonID=42&CourseID=7".
            return await RESTService.CallAsync<bool>(RequestType.GET, string.Format(WEBMETHOD_ISCOURSECOMPLETE, AppSettings.LocalUser.PersonID, courseId), server: AppSettings.AppSpecificConfig.ElearningUrl);
        }

        private static async Task<ServiceResponse<bool>> CanConnect()
        {
            // The probe goes to the e-learning server, not to the server the other calls here use
            // by default.
            return await RESTService.CallAsync<bool>(RequestType.GET, WEBMETHOD_CANCONNECT, server: AppSettings.AppSpecificConfig.ElearningUrl);
        }

        public static async Task<bool> SendCompletedCourseAsync(Guid token, int courseId, string trace)
        {
            var checkCanConnect = await CanConnect();

            // Any probe result other than true skips the upload and falls through to the local
            // record below.
            if (checkCanConnect.Result)
            {
                var content = new FormUrlEncodedContent(new List<KeyValuePair<string, string>>
                {
                    new KeyValuePair<string, string>("data", trace)
                });


                // The Guid text is the whole Authorization header value, with no scheme prefix.
                var customHeaders = new Dictionary<string, string> { { "Authorization", token.ToString() } };
                var serviceResult = await RESTService.CallAsync<bool>(RequestType.POST, WEBMETHOD_SENDCOMPLETED, content, AppSettings.AppSpecificConfig.ElearningUrl, customHeaders);

                // A transport failure and a false answer are handled the same way: the token is
                // recorded locally and false is returned. Past this check Success and Result are
                // both true, so the branch below returns true.
                if (!serviceResult.Success || !serviceResult.Result)
                {
                    TrainingData.InsertUserCourseStatus(token);
                    return false;
                }

                if (serviceResult.Success)
                {
                    return serviceResult.Result;
                }
            }
            TrainingData.InsertUserCourseStatus(token);
            return false;
        }
    }
}
