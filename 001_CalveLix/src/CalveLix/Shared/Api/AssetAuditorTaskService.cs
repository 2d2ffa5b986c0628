/*
 * Implements the sync task API for asset auditor tasks. Three calls go through RESTService and
 * return its ServiceResponse: fetching tasks changed since a sync date, counting new tasks, and
 * posting a completed task as JSON. The report call does not use RESTService. It posts a form
 * straight to the file viewer site with HttpWebRequest and returns the response body as text.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Net;
using System.Net.Http;
using System.Text;
using System.Threading.Tasks;

using CalveLix.Models.Sync;
using CalveLix.Shared.Api.Base;

namespace CalveLix.Shared.Api
{
    public class AssetAuditorTaskService : ISyncService<object, object>
    {
        #region Consts

        private const string WEBMETHOD_GETLATEST = @"api/task/assetauditor/GetLatest";
        private const string WEBMETHOD_GETNEWTASKCOUNT = @"api/task/NewTaskCount/{0}";
        private const string WEBMETHOD_SENDCOMPLETED = @"api/task/assetauditor/SendCompleted";
        private const string WEB_REPORTJSONPARAM = @"report={0}";
        private const string WEB_REPORTASSETAUDITORURL = @"Pages/AssetAuditor/Index.aspx";

        #endregion

        #region Public Methods
        
        /// <summary>
        /// The response is typed as DownloadAssetAuditorItems but returned as
        /// ServiceResponse&lt;object&gt; through the implicit conversion in ServiceResponse, so
        /// callers cast Result back.
        /// </summary>
        public async Task<ServiceResponse<object>> GetLatestTasksAsync(string lastSyncDate, int[] taskIds)
        {
            var list = new List<KeyValuePair<string, string>>();
            list.Add(new KeyValuePair<string, string>("LastSyncDate", lastSyncDate));
            // Each id becomes its own TaskIDs field, so ids 3 and 7 post as TaskIDs=3&TaskIDs=7
            // after LastSyncDate. An empty array sends only LastSyncDate, and a null array throws
            // here.
            foreach (var id in taskIds)
                list.Add(new KeyValuePair<string, string>("TaskIDs", id.ToString()));

            var data = new FormUrlEncodedContent(list);

            var result = await RESTService.CallAsync<DownloadAssetAuditorItems>(
                RequestType.POST,
                WEBMETHOD_GETLATEST,
                data);

            return result;
        }

        public async Task<ServiceResponse<int>> GetNewTaskCountAsync(string lastSyncDate)
        {
            // The sync date string is placed into the path segment exactly as given.
            return await RESTService.CallAsync<int>(
                RequestType.GET,
                string.Format(WEBMETHOD_GETNEWTASKCOUNT, lastSyncDate));
        }

        public async Task<ServiceResponse<bool>> SendCompletedTaskAsync(object uploadData)
        {
            // The body is the JSON form of uploadData, sent as UTF-8 with an application/json
            // content type.
            var content = new StringContent(uploadData.ConvertToJson(), Encoding.UTF8, "application/json");

            var result = await RESTService.CallAsync<bool>(
                RequestType.POST,
                WEBMETHOD_SENDCOMPLETED,
                content);

            return result;
        }

        public string GetReportViewAsync(string data)
        {
            try
            {
                // The data is URL-encoded and sent as the report field. URL encoding leaves only
                // ASCII characters, so the ASCII conversion loses nothing.
                byte[] byteArray = Encoding.ASCII.GetBytes(string.Format(WEB_REPORTJSONPARAM, WebUtility.UrlEncode(data)));

                // The page path is appended with no separator, so FileViewerUrl must end with '/'
                // for the two parts to join into a valid address.
                var request = (HttpWebRequest)WebRequest.Create(AppSettings.FileViewerUrl+WEB_REPORTASSETAUDITORURL);
                request.Method = "POST";
                request.ContentType = "application/x-www-form-urlencoded";
                
                // The body must be written and its stream closed before GetResponse sends the
                // request.
                using (var requestStream = request.GetRequestStream())
                {
                    requestStream.Write(byteArray, 0, byteArray.Length);
                }

                using (var response = (HttpWebResponse)request.GetResponse())
                using (var reader = new StreamReader(response.GetResponseStream()))
                    return reader.ReadToEnd();
            }
            catch
            {
                // Any failure, including an HTTP error status that GetResponse raises as
                // WebException, returns null instead of throwing.
                return null;
            }
        }
        #endregion
    }
}
