/*
 * Declares the sync contract, generic over a download payload T and an upload payload J. It
 * returns a new-task count for a last-sync date string, the latest tasks for given IDs as
 * ServiceResponse<T>, a bool result for sending J, and report text as a plain string. RequestType
 * numbers the HTTP verbs from GET as zero.
 */
using System;
using System.Net.Http;
using System.Net.Http.Headers;
using System.Threading.Tasks;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;

namespace CalveLix.Shared.Api.Base
{
    /// <summary>
    /// Service contract for accessing Restful API
    /// </summary>
    /// <typeparam name="T">Type of the Service entity</typeparam>
    public interface ISyncService<T,J>
    {
        Task<ServiceResponse<int>> GetNewTaskCountAsync(string lastSyncDate);

        string GetReportViewAsync(string data);

        Task<ServiceResponse<T>> GetLatestTasksAsync(string lastSyncDate, int[] taskIds);

        Task<ServiceResponse<bool>> SendCompletedTaskAsync(J uploadData);

    }

    /// <summary>
    /// HTTP verb used for a request
    /// </summary>
    public enum RequestType
    {
        GET = 0,
        POST = 1,
        PUT = 2,
        DELETE = 3,
    }
}
