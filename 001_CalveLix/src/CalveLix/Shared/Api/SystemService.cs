/*
 * Lookup-list and connectivity calls against the default server. Reject reasons and contact types
 * come back as lists. GetCanConnectAsync checks this server, not the e-learning server that
 * ManagerService probes.
 */
using System.Collections.Generic;
using System.Threading.Tasks;
using CalveLix.Shared.Api.Base;
using CalveLix.Shared.Models;

namespace CalveLix.Shared.Api
{
    public static class SystemService
    {
        private const string WEBMETHOD_REJECTREASONS = "api/system/rejectreasons";
        private const string WEBMETHOD_CONTACTTYPES = "api/system/contacttypes";
        private const string WEBMETHOD_CANCONNECT = "api/system/canconnect";

        public static async Task<ServiceResponse<IEnumerable<RejectReason>>> GetRejectReasonsAsync()
        {
            // Each call returns RESTService's response as is, so callers must handle a failed call
            // or an empty list themselves.
            return await RESTService.CallAsync<IEnumerable<RejectReason>>(RequestType.GET, WEBMETHOD_REJECTREASONS);
        }

        public static async Task<ServiceResponse<IEnumerable<ContactType>>> GetContactTypesAsync()
        {
            return await RESTService.CallAsync<IEnumerable<ContactType>>(RequestType.GET, WEBMETHOD_CONTACTTYPES);
        }

        public static async Task<ServiceResponse<bool>> GetCanConnectAsync()
        {
            return await RESTService.CallAsync<bool>(RequestType.GET, WEBMETHOD_CANCONNECT);
        }
    }
}
