/*
 * Sends HTTP requests to the API with an API key, a JSON Accept header, a fixed user agent and the
 * stored auth cookie, then turns each reply into a ServiceResponse<T>. CallAsync builds a new
 * client for every call and picks the verb from RequestType. On a 401 reply it logs in again with
 * the stored local user's credentials and repeats the call, counting retries in a static counter
 * that all calls share. BuildContentResponse parses JSON bodies and, after a successful reply from
 * the configured API URL, saves the first cookie in the handler's container as the auth cookie for
 * later calls. Exceptions caught in CallAsync come back as error responses with code -1 instead of
 * being thrown.
 */
using CalveLix.Shared.Models;
using Newtonsoft.Json;
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Net;
using System.Net.Http;
using System.Net.Http.Headers;
using System.Reflection;
using System.Threading;
using System.Threading.Tasks;


namespace CalveLix.Shared.Api.Base
{
    public static class RESTService
    {
        /// <summary>
        /// Counts re-logins after 401 replies, up to three; any reply that does not lead to a retry
        /// sets it back to zero.
        /// </summary>
        private static int _retryCount;

        #region Constants

        const int WEBTIMEOUTSECONDS = 180;
        const string WEBMETHOD_MOBILELOGIN = "account/mobilelogin";

        const string RESPONSE_TYPE = "application/json";
        const string HEADER_APIKEY = "X-ACL-Key";
        const string HEADER_USERAGENT_KEY = "User-Agent";
        const string HEADER_USERAGENT_VALUE = "Mobile App";

        /// <summary>
        /// A body containing this marker is taken as an HTML page rather than JSON, unless it also
        /// holds the success fragment below.
        /// </summary>
        const string DOCTYPE = "<!DOCTYPE";
        /// <summary>
        /// Names of non-public CookieContainer fields that GetAllCookies reads through reflection.
        /// </summary>
        const string FIELD_MLIST = "m_list";
        const string FIELD_MDOMAIN = "m_domainTable";

        const char FORWARDSLASH = '/';

        const string SUCCESSWITHTRUE = @"""success"":true";

        #endregion


        /// <summary>
        /// Builds the URL from webMethod and server, or from the configured ApiUrl when server is
        /// null, and returns a ServiceResponse from every path.
        /// </summary>
        public static async System.Threading.Tasks.Task<ServiceResponse<T>> CallAsync<T>(
            RequestType type, 
            string webMethod,
            HttpContent content = null,
            string server = null, 
            IDictionary<string, string> optionalHeaders = null)
        {
            // Error responses report this value, so an exception thrown before any reply arrives
            // leaves it at Created.
            HttpStatusCode statusCode = HttpStatusCode.Created;
            // This default token is never cancelled, so only the 180-second Timeout ends a request
            // that hangs.
            var cts = new CancellationToken();
            string serverUrl = server ?? AppSettings.AppSpecificConfig.ApiUrl; 

            try
            {              
                // Each call gets a fresh container holding only the stored auth cookie, so the
                // server's new cookies can be read back from it afterwards.
                HttpClientHandler handler = new HttpClientHandler { CookieContainer = new CookieContainer() };
                if (AppSettings.AuthCookie != null)
                {
                    handler.CookieContainer.Add(AppSettings.AuthCookie);
                }

                using (var request = new HttpClient(handler))
                {
                    request.DefaultRequestHeaders.Add(HEADER_APIKEY, AppSettings.ApiKey);
                    request.DefaultRequestHeaders.Accept.Add(new MediaTypeWithQualityHeaderValue(RESPONSE_TYPE));
                    request.DefaultRequestHeaders.Add(HEADER_USERAGENT_KEY, HEADER_USERAGENT_VALUE);
                    request.Timeout = TimeSpan.FromSeconds(WEBTIMEOUTSECONDS);

                    if(optionalHeaders != null)
                    {
                        foreach(KeyValuePair<string, string> header in optionalHeaders)
                        {
                            // Authorization is set through the typed property, parsed into scheme
                            // and parameter; a malformed value throws and ends up in the catch
                            // blocks.
                            if(header.Key == "Authorization")
                            {
                                request.DefaultRequestHeaders.Authorization = AuthenticationHeaderValue.Parse(header.Value); 
                            }
                            else
                            {
                                request.DefaultRequestHeaders.Add(header.Key, header.Value);
                            }
                        }
                    }               

                    
                    HttpResponseMessage response;
                    switch (type)
                    {
                        case RequestType.POST:
                            response = await request.PostAsync(GetMethodUrl(webMethod, serverUrl), content, cts);
                            break;
                        case RequestType.PUT:
                            response = await request.PutAsync(GetMethodUrl(webMethod, serverUrl), content, cts);
                            break;
                        case RequestType.DELETE:
                            response = await request.DeleteAsync(GetMethodUrl(webMethod, serverUrl), cts);
                            break;                    
                        // Any RequestType other than POST, PUT and DELETE is sent as GET.
                        default:
                            response = await request.GetAsync(GetMethodUrl(webMethod, serverUrl), cts);
                            break;
                    }

                    statusCode = response.StatusCode;
                    // The login endpoint is excluded so that a 401 from login cannot trigger
                    // another login. With the counter at 0, a 401 leads to a login and a retry.
                    // After three retries the counter is 3, so this branch is skipped, the counter
                    // resets and the 401 reply is returned.
                    if (response.StatusCode == HttpStatusCode.Unauthorized && AppSettings.LocalUser != null && webMethod != WEBMETHOD_MOBILELOGIN && _retryCount < 3)
                    {
                        _retryCount++;

                        var nuResponse = await AccountService.MobileLoginAsync(new UserLogin { Email = AppSettings.LocalUser.Email, Password = AppSettings.LocalUser.Password });
                        // When the login fails, the original 401 reply is built into the response
                        // and the counter stays raised.
                        if (nuResponse.Success)
                        {
                            return await CallAsync<T>(type, webMethod, content, server, optionalHeaders);
                        }
                    }
                    else
                    {
                        _retryCount = 0;
                    }

                    return BuildContentResponse<T>(handler, response, serverUrl);
                }
            }
            #region Handler
            catch (WebException ex)
            {
                return BuildErrorResponse<T>(ex, statusCode);
            }
            catch (TaskCanceledException ex)
            {
                return BuildErrorResponse<T>(ex, statusCode);
            }
            catch (Exception ex)
            {
                return BuildErrorResponse<T>(ex, statusCode);
            }
            #endregion
        }

        /// <summary>
        /// Walks the container's private domain table; each entry's private list holds
        /// CookieCollections, and the cookies are yielded one by one as enumeration proceeds.
        /// </summary>
        private static IEnumerable<Cookie> GetAllCookies(CookieContainer c)
        {
            Hashtable table = (Hashtable)c.GetType().GetField(FIELD_MDOMAIN, BindingFlags.Instance | BindingFlags.NonPublic).GetValue(c);
            foreach (DictionaryEntry entry in table)
            {
                SortedList l = (SortedList)entry.Value.GetType().GetField(FIELD_MLIST, BindingFlags.Instance | BindingFlags.NonPublic).GetValue(entry.Value);
                foreach (var kvp in l)
                {
                    var cookieCollection = (CookieCollection)((DictionaryEntry)kvp).Value;
                    foreach (Cookie cookie in cookieCollection) yield return cookie;
                }
            }

        }

        /// <summary>
        /// A null or empty webMethod gives a null URL; otherwise the two parts are joined as they
        /// stand, so serverUrl needs its own trailing slash.
        /// </summary>
        private static string GetMethodUrl(string webMethod, string serverUrl)
        {
            if(string.IsNullOrEmpty(webMethod))
            {
                return null;
            }

            // Only one leading slash is removed: server "S/" with "/orders" gives "S/orders".
            if(webMethod[0] == FORWARDSLASH)
            {
                webMethod = webMethod.Remove(0, 1);
            }
            return string.Format("{0}{1}", serverUrl, webMethod); 
        }

        #region Response Builders

        /// <summary>
        /// -1 marks an exception, while -2 from BuildContentResponse marks a reply body that could
        /// not be used.
        /// </summary>
        private static ServiceResponse<T> BuildErrorResponse<T>(Exception ex, HttpStatusCode code)
        {
            return new ServiceResponse<T>
            {
                Error = ex,
                Message = ex.Message,
                ErrorCode = -1,
                HttpStatus = code
            };
        }

        private static ServiceResponse<T> BuildContentResponse<T>(HttpClientHandler handler, HttpResponseMessage response, string server)
        {
            // Blocks until the whole body has been read as a string.
            string content = response.Content.ReadAsStringAsync().Result;
            if (content != null)
            {
                if (content.Contains(SUCCESSWITHTRUE) || !content.Contains(DOCTYPE))
                {
                    var serviceResponse = JsonConvert.DeserializeObject<ServiceResponse<T>>(content);
                    // Only a successful reply from the configured API URL replaces the auth
                    // cookie; an empty container sets it to null.
                    if(serviceResponse.Success && AppSettings.AppSpecificConfig.ApiUrl == server)
                    {
                        var cookies = GetAllCookies(handler.CookieContainer).ToList();
                        AppSettings.AuthCookie = cookies != null && cookies.Any() ? GetAllCookies(handler.CookieContainer).ToList()[0] : null;
                    }

                    // Set after deserializing, so these fields always hold the real HTTP status
                    // whatever the JSON contained.
                    serviceResponse.HttpStatusCode = (int)response.StatusCode;
                    serviceResponse.HttpStatus = response.StatusCode;

                    return serviceResponse;
                }
            }

            // Reached when the body is HTML without the success fragment, as with an HTML error
            // page.
            return new ServiceResponse<T>
            {
                ErrorCode = -2,
                HttpStatusCode = (int)response.StatusCode,
                HttpStatus = response.StatusCode
            };
        }



        #endregion
    }
}
