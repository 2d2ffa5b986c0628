/*
 * Static wrappers over RESTService.CallAsync for the notification endpoints. Each method builds a
 * relative route or a request body and returns the ServiceResponse unchanged, so callers must
 * check Success themselves. Routes with {0} get an id formatted into the path. The content-details
 * call posts a JSON body, while token registration posts form fields. No state is kept between
 * calls.
 */
using CalveLix.Shared.Api.Base;
using CalveLix.Shared.Models.Manager;
using CalveLix.Shared.Models.Manager.ApiModel;
using System;
using System.Collections.Generic;
using System.Net.Http;
using System.Text;
using System.Threading.Tasks;

namespace CalveLix.Shared.Api
{
    public static class NotificationService
    {
        private const string WEBMETHOD_GETNOTIFICATIONADDITIONALDATA = "api/mobilemanager/getnotificationadditionaldata/{0}";
        private const string WEBMETHOD_GETNOTIFICATION = "api/mobilemanager/getnotification/{0}";
        private const string WEBMETHOD_GETNOTIFICATIONCONTENTDETAILS = "api/mobilemanager/getnotificationcontentdetails";
        private const string WEBMETHOD_ADDAPPNOTIFICATIONTOKEN = "api/mobilemanager/addappnotificationtoken";

        public static async Task<ServiceResponse<String>> GetNotificationAdditionaldata(Guid NotificationId)
        {
            // The Guid is formatted into the path in its default hyphenated text form.
            return await RESTService.CallAsync<String>(RequestType.GET, string.Format(WEBMETHOD_GETNOTIFICATIONADDITIONALDATA, NotificationId));
        }

        public static async Task<ServiceResponse<NotificationContentInfo>> GetNotificationContentDetails(NotificationContentInfoParam notificationContentInfoParam)
        {
            // The parameter object's JSON is sent as UTF-8 with an application/json content type,
            // unlike the form-encoded token call below.
            var content = new StringContent(notificationContentInfoParam.ConvertToJson(), Encoding.UTF8, "application/json");
            return await RESTService.CallAsync<NotificationContentInfo>(RequestType.POST, WEBMETHOD_GETNOTIFICATIONCONTENTDETAILS, content);
        }

        public static async Task<ServiceResponse<string>> GetContent(string webMethod, string server)
        {
            // This is a GET with no body against the server the caller passes in; the other calls
            // in this class pass no server.
            return await RESTService.CallAsync<string>(RequestType.GET, webMethod, null, server);
        }

        public static async Task<ServiceResponse<int>> AddAppNotificationToken(App_NotificationToken notificationToken)
        {
            var content = new FormUrlEncodedContent(new List<KeyValuePair<string, string>>
            {
                new KeyValuePair<string, string>("NotificationToken", notificationToken.Token),
                new KeyValuePair<string, string>("CreatedDatetime", notificationToken.CreatedDatetime.ToString("yyyy-MM-ddTHH:mm:ss.fff")),
                new KeyValuePair<string, string>("DeviceOs", notificationToken.DeviceOs),
                new KeyValuePair<string, string>("DeviceVersion", notificationToken.DeviceVersion),
                new KeyValuePair<string, string>("DeviceName", notificationToken.DeviceName)
            });

            // The int the server returns is passed straight back inside the ServiceResponse.
            return await RESTService.CallAsync<int>(RequestType.POST, WEBMETHOD_ADDAPPNOTIFICATIONTOKEN, content);
        }

        public static async Task<ServiceResponse<NotificationServiceModel>> GetNotification(Guid id)
        {
            return await RESTService.CallAsync<NotificationServiceModel>(RequestType.GET, string.Format(WEBMETHOD_GETNOTIFICATION, id));
        }
    }
}
