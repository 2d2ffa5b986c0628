/*
 * Wraps the monitoring-visit sync endpoints. Downloads post the last sync date plus any task ids
 * and are read as DownloadLvmItems. Completed visits go as JSON to the V2 upload route, and the
 * new-task count is a GET with the date in the path. GetReportViewAsync posts synchronously to a
 * web form under AppSettings.FileViewerUrl and returns the rendered text, or null if anything
 * fails.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Net;
using System.Net.Http;
using System.Text;
using System.Threading.Tasks;
using CalveLix.Shared.Api.Base;
using CalveLix.Shared.Models.LMV;

namespace CalveLix.Shared.Api
{
    public class LvmTaskService : ISyncService<object, object>
    {
        private const string WEBMETHOD_GETLATEST = "api/task/MonitoringVisit/GetLatest/V1";
        private const string WEBMETHOD_GETNEWTASKCOUNT = "api/task/NewTaskCount/{0}";
        private const string WEBMETHOD_SENDCOMPLETED = "api/task/MonitoringVisit/SendCompleted/V2";
        private const string WEB_REPORTJSONPARAM = "report={0}";
        private const string WEB_REPORTASSETAUDITORURL = "Pages/AssetAuditor/Index.aspx";

        public async Task<ServiceResponse<object>> GetLatestTasksAsync(string lastSyncDate, int[] taskIds)
        {
            var parameter = new List<KeyValuePair<string, string>>();
            parameter.Add(new KeyValuePair<string, string>("LastSyncDate", lastSyncDate));
            // TaskIDs repeats once per id, so [5, 9] becomes LastSyncDate=…&TaskIDs=5&TaskIDs=9.
            // With no ids, only the date is posted.
            foreach (var t in taskIds)
            {
                parameter.Add(new KeyValuePair<string, string>("TaskIDs", t.ToString()));
            }
            var content = new FormUrlEncodedContent(parameter);

            return await RESTService.CallAsync<DownloadLvmItems>(RequestType.POST, WEBMETHOD_GETLATEST, content);
        }

        public async Task<ServiceResponse<int>> GetNewTaskCountAsync(string lastSyncDate)
        {
            // The date string goes into the route unchanged.
            return await RESTService.CallAsync<int>(RequestType.GET, string.Format(WEBMETHOD_GETNEWTASKCOUNT, lastSyncDate));
        }

        public async Task<ServiceResponse<bool>> SendCompletedTaskAsync(object uploadData)
        {
            // The visit is serialised with ConvertToJson and posted as UTF-8 JSON, and the bool
            // result is returned as received.
            var content = new StringContent(uploadData.ConvertToJson(), Encoding.UTF8, "application/json");
            return await RESTService.CallAsync<bool>(RequestType.POST, WEBMETHOD_SENDCOMPLETED, content);
        }

        /// <summary>
        /// Used to render the PDF viewer for reports in the app.. passes JSON data to webform which renders the UI
        /// </summary>
        public string GetReportViewAsync(string data)
        {
            try
            {
                // data follows "report=" form-encoded, so the encoded text is all ASCII.
                var postData = Encoding.ASCII.GetBytes(string.Format(WEB_REPORTJSONPARAM, WebUtility.UrlEncode(data)));

                var request = (HttpWebRequest)WebRequest.Create(AppSettings.FileViewerUrl + WEB_REPORTASSETAUDITORURL);
                request.Method = "POST";
                request.ContentType = "application/x-www-form-urlencoded";

                using (var stream = request.GetRequestStream())
                {
                    stream.Write(postData, 0, postData.Length);
                }

                // This call waits synchronously for the web form's reply.
                using (var response = (HttpWebResponse)request.GetResponse())
                using (var reader = new StreamReader(response.GetResponseStream()))
                    return reader.ReadToEnd();
            }
            catch
            {
                // Every exception, including the WebException that GetResponse throws for an HTTP
                // error status, becomes a null return.
                return null;
            }
        }
    }
}
