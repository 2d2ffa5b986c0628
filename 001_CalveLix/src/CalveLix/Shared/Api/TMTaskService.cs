/*
 * Wraps the task-manager sync endpoints. Downloads are form-posted and read as DownloadTMItems,
 * uploads send the item serialised to JSON, and the new-task count is a GET with the date in the
 * path. GetReportViewAsync works apart from RESTService: it posts to a web form under
 * AppSettings.FileViewerUrl, blocks for the reply and returns the page text, or null on any error.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Net;
using System.Net.Http;
using System.Text;
using System.Threading.Tasks;
using CalveLix.Shared.Api.Base;
using CalveLix.Shared.Models.TM;

namespace CalveLix.Shared.Api
{
    public class TMTaskService : ISyncService<object, object>
    {
        private const string WEBMETHOD_GETLATEST = "api/task/TaskManager/GetLatest/V1";
        private const string WEBMETHOD_GETNEWTASKCOUNT = "api/task/NewTaskCount/{0}";
        private const string WEBMETHOD_SENDCOMPLETED = "api/task/TaskManager/SendCompleted/v1";
        private const string WEB_REPORTJSONPARAM = "report={0}";
        private const string WEB_REPORTASSETAUDITORURL = "Pages/AssetAuditor/Index.aspx";

        public async Task<ServiceResponse<object>> GetLatestTasksAsync(string lastSyncDate, int[] taskIds)
        {
            var parameter = new List<KeyValuePair<string, string>>();
            parameter.Add(new KeyValuePair<string, string>("LastSyncDate", lastSyncDate));
            // Each id adds one more TaskIDs field, so [3, 8] is sent as
            // LastSyncDate=…&TaskIDs=3&TaskIDs=8. An empty array sends only the date.
            foreach (var t in taskIds)
            {
                parameter.Add(new KeyValuePair<string, string>("TaskIDs", t.ToString()));
            }
            var content = new FormUrlEncodedContent(parameter);

            return await RESTService.CallAsync<DownloadTMItems>(RequestType.POST, WEBMETHOD_GETLATEST, content);
        }

        public async Task<ServiceResponse<int>> GetNewTaskCountAsync(string lastSyncDate)
        {
            // lastSyncDate is placed into the route exactly as given.
            return await RESTService.CallAsync<int>(RequestType.GET, string.Format(WEBMETHOD_GETNEWTASKCOUNT, lastSyncDate));
        }

        public async Task<ServiceResponse<bool>> SendCompletedTaskAsync(object uploadData)
        {
            // The object is serialised with ConvertToJson and posted as UTF-8 JSON, and the
            // server's bool is passed back.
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
                // The body is "report=" followed by data form-encoded, so the encoded text is all
                // ASCII.
                var postData = Encoding.ASCII.GetBytes(string.Format(WEB_REPORTJSONPARAM, WebUtility.UrlEncode(data)));

                var request = (HttpWebRequest)WebRequest.Create(AppSettings.FileViewerUrl + WEB_REPORTASSETAUDITORURL);
                request.Method = "POST";
                request.ContentType = "application/x-www-form-urlencoded";

                using (var stream = request.GetRequestStream())
                {
                    stream.Write(postData, 0, postData.Length);
                }

                // GetResponse blocks the calling thread until the web form replies.
                using (var response = (HttpWebResponse)request.GetResponse())
                using (var reader = new StreamReader(response.GetResponseStream()))
                    return reader.ReadToEnd();
            }
            catch
            {
                // Any failure returns null instead of throwing. This includes an HTTP error
                // status, which GetResponse raises as a WebException.
                return null;
            }
        }
    }
}
