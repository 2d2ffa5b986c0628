/*
 * Wraps the incident-manager endpoints. The download posts only the last sync date and is read as
 * IMDownloadData, uploads are JSON, and the new-task count is a GET with the date in the path.
 * GetReportViewAsync posts synchronously to the incident-reporting web form under
 * AppSettings.FileViewerUrl and returns the page text.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Net;
using System.Net.Http;
using System.Text;
using System.Threading.Tasks;
using CalveLix.Shared.Api.Base;
using CalveLix.Shared.Models.IncidentManager.Sync;

namespace CalveLix.Shared.Api.IncidentManager
{
    public class IMTaskServices : ISyncService<object, object>
    {
        private const string WEBMETHOD_GETLATEST = "api/Task/IncidentManager/GetLatest";
        private const string WEBMETHOD_GETNEWTASKCOUNT = "api/task/NewTaskCount/{0}";
        private const string WEBMETHOD_SENDCOMPLETED = "api/task/IncidentManager/SendCompleted";
        private const string WEB_REPORTJSONPARAM = "report={0}";
        private const string WEB_REPORTINCIDENTURL = "Pages/IncidentReporting/Index.aspx";

        public async Task<ServiceResponse<object>> GetLatestTasksAsync(string lastSyncDate, int[] taskIds)
        {
            // The form holds a single LastSyncDate field, sent as the caller formatted it.
            var content = new FormUrlEncodedContent(new List<KeyValuePair<string, string>>
            {
                new KeyValuePair<string, string>("LastSyncDate", lastSyncDate)
            });

            return await RESTService.CallAsync<IMDownloadData>(RequestType.POST, WEBMETHOD_GETLATEST, content);
        }

        public async Task<ServiceResponse<int>> GetNewTaskCountAsync(string lastSyncDate)
        {
            // The date string is placed into the route as given.
            return await RESTService.CallAsync<int>(RequestType.GET, string.Format(WEBMETHOD_GETNEWTASKCOUNT, lastSyncDate));
        }

        /// <summary>
        /// Used to render the PDF viewer for reports in the app.. passes JSON data to webform which renders the UI
        /// </summary>
        public string GetReportViewAsync(string data)
        {
            // data follows "report=" form-encoded, so the encoded text is all ASCII.
            var postData = Encoding.ASCII.GetBytes(string.Format(WEB_REPORTJSONPARAM, WebUtility.UrlEncode(data)));

            var request = (HttpWebRequest)WebRequest.Create(AppSettings.FileViewerUrl + WEB_REPORTINCIDENTURL);
            request.Method = "POST";
            request.ContentType = "application/x-www-form-urlencoded";

            using (var stream = request.GetRequestStream())
            {
                stream.Write(postData, 0, postData.Length);
            }

            // There is no try/catch here, so a WebException from a failed request or an HTTP error
            // status reaches the caller instead of becoming null.
            using (var response = (HttpWebResponse)request.GetResponse())
            using (var reader = new StreamReader(response.GetResponseStream()))
                return reader.ReadToEnd();
        }

        public async Task<ServiceResponse<bool>> SendCompletedTaskAsync(object uploadData)
        {
            // The incident object is serialised with ConvertToJson and posted as UTF-8 JSON, and
            // the bool result is passed back.
            var content = new StringContent(uploadData.ConvertToJson(), Encoding.UTF8, "application/json");
            return await RESTService.CallAsync<bool>(RequestType.POST, WEBMETHOD_SENDCOMPLETED, content);
        }
    }
}
