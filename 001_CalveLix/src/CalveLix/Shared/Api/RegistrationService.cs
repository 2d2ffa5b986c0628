/*
 * Requests a password reset by posting, with no body, to a route that carries the email address in
 * its path. The server's bool is returned unchanged.
 */
using CalveLix.Shared.Api.Base;
using System;
using System.Threading.Tasks;

namespace CalveLix.Shared.Api
{
    public static class RegistrationService
    {
        private const string WEBMETHOD_REGISTERPASSWORDRESET = "api/registration/registerpasswordreset/{0}";

        public static async Task<ServiceResponse<bool>> ForgottenPasswordAsync(string email)
        {
            return await RESTService.CallAsync<bool>(RequestType.POST, string.Format(WEBMETHOD_REGISTERPASSWORDRESET, Uri.EscapeDataString(email)));
        }
    }
}
