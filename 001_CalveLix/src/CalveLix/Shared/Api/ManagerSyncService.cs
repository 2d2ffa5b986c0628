/*
 * Implements the sync interface for manager data. GetLatestTasksAsync posts the last sync date as
 * a form field and has RESTService read the reply as MobileManagerDownloadData, which is handed
 * back through the interface's object-typed response.
 */
using System;
using System.Net.Http;
using System.Threading.Tasks;
using System.Collections.Generic;
using CalveLix.Shared.Api.Base;
using CalveLix.Shared.Models.Manager;

namespace CalveLix.Shared.Api
{
    public class ManagerSyncService : ISyncService<object, object>
    {
        private const string WEBMETHOD_GETLATEST = "api/MobileManager/GetLatest";

        public async Task<ServiceResponse<object>> GetLatestTasksAsync(string lastSyncDate, int[] taskIds)
        {
            // Only LastSyncDate goes into the form body, sent exactly as the caller formatted it.
            var content = new FormUrlEncodedContent(new List<KeyValuePair<string, string>>
            {
                new KeyValuePair<string, string>("LastSyncDate", lastSyncDate)
            });

            return await RESTService.CallAsync<MobileManagerDownloadData>(RequestType.POST, WEBMETHOD_GETLATEST, content);
        }

        public Task<ServiceResponse<int>> GetNewTaskCountAsync(string lastSyncDate)
        {
            throw new NotImplementedException();
        }

        public string GetReportViewAsync(string data)
        {
            throw new NotImplementedException();
        }

        public Task<ServiceResponse<bool>> SendCompletedTaskAsync(object uploadData)
        {
            throw new NotImplementedException();
        }
    }
}
