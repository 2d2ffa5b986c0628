/*
 * Wraps the account endpoints of the REST backend. Login posts the email and password as form
 * fields and, if the call succeeds, stores the returned string as the user token in AppSettings.
 * Logoff is a bare GET. Fetching the logged-in user adds the password, in plain and encrypted
 * form, to the returned account and saves it through AccountData as the local user.
 */
using System.Collections.Generic;
using System.Net.Http;
using System.Threading.Tasks;

using CalveLix.Shared.Api.Base;
using CalveLix.Shared.Data;
using CalveLix.Shared.Encryption;
using CalveLix.Shared.Models;

namespace CalveLix.Shared.Api
{
    public static class AccountService
    {
        #region Consts

        private const string WEBMETHOD_MOBILELOGIN = @"api/account/mobilelogin/v1";
        private const string WEBMETHOD_MOBILELOGOFF = @"api/account/mobilelogoff";
        /// <summary>
        /// The {0} slot is filled with DateTime.Now.Ticks, so the request path differs on each
        /// call.
        /// </summary>
        private const string WEBMETHOD_GETLOGGEDINUSER = @"api/account/getloggedinusermobile/{0}";

        #endregion

        #region Web Methods

        public static async Task<ServiceResponse<string>> MobileLoginAsync(UserLogin userLogin)
        {
            var content = new FormUrlEncodedContent(new List<KeyValuePair<string, string>>()
            {
                new KeyValuePair<string, string>("UserName", userLogin.Email),
                new KeyValuePair<string, string>("Password", userLogin.Password)
            });

            var result = await RESTService.CallAsync<string>(RequestType.POST, WEBMETHOD_MOBILELOGIN, content);

            if (result.Success)
            {
                // Only a successful call replaces the stored token; a failed login leaves any
                // earlier token in place.
                AppSettings.SetUserToken(result.Result.ToString());
            }

            return result;
        }

        public static async Task<ServiceResponse<bool>> MobileLogoffAsync()
        {
            return await RESTService.CallAsync<bool>(RequestType.GET, WEBMETHOD_MOBILELOGOFF);
        }

        public static async Task<ServiceResponse<UserLoginAccount>> GetLoggedInUserAsync(UserLogin userLogin)
        {
            var result = await RESTService.CallAsync<UserLoginAccount>(RequestType.GET, string.Format(WEBMETHOD_GETLOGGEDINUSER, System.DateTime.Now.Ticks));

            if (result.Success)
            {
                var u = result.Result;
                // The password is encrypted with AppSettings.SaltKey. u and result.Result are the
                // same object, so both password fields are part of what SetLocalUser saves.
                u.PEncrypted = new Encryptor().Encrypt(userLogin.Password, AppSettings.SaltKey);
                u.Password = userLogin.Password;
                AccountData.SetLocalUser(result.Result);
            }

            return result;
        }

        #endregion
    }
}
