/*
 * Receives JSON messages from course pages in the web view and acts on them. DataFromJavascript
 * reads only the function type, then hands the raw string to a handler that parses it again into
 * its own typed model. SCORM traces update local course records and report completion to the
 * server, alert messages open a popup, and report requests download a file and pass it to the
 * platform's file handler. Each completion counts its own upload attempts.
 */
using CalveLix.Shared.Api;
using CalveLix.Shared.Data;
using CalveLix.Shared.Data.Manager;
using CalveLix.Shared.Forms.Components.Alerts;
using CalveLix.Shared.Forms.Interfaces;
using CalveLix.Shared.Models.Manager;
using CalveLix.Shared.Models.Manager.JavaScript;
using Newtonsoft.Json;
using System;
using System.Threading.Tasks;
using Xamarin.Forms;

namespace CalveLix.Shared.Forms.Components.WebView
{
    /// <summary>
    /// For general javascript 
    /// </summary>
    public static class JavascriptAdapter
    {
        public static async void DataFromJavascript(string data)
        {
            try
            {
                // Parsing into the base model reads only the type code. Types not listed in the
                // switch fall through and are ignored.
                var converted = JsonConvert.DeserializeObject<JavascriptDataModelBase>(data);
                switch ((JavascriptFunctionalTypes)converted.Functiontype)
                {
                    case JavascriptFunctionalTypes.ScormTrace:
                        await ScormTrace(data);
                        break;
                    case JavascriptFunctionalTypes.AlertPopup:
                        AlertPopup(data);
                        break;
                    case JavascriptFunctionalTypes.Report:
                        Report(data);
                        break;
                }
            }
            catch (Exception ex)
            {
                DependencyService.Get<ILoggerException>().LogErrors("JavascriptAdapter", "DataFromJavascript",
                    ex.Message, ex, ex.StackTrace);
            }
        }

        /// <summary>
        /// Scorm trace received from the javascript
        /// Store the trace and update the mobile as well as server
        /// </summary>
        /// <param name="data"></param>
        private static async Task ScormTrace (string data)
        {
            // Every trace first records the authorization as started and logs the raw trace with
            // the local time, whether or not it is a completion.
            var converted = JsonConvert.DeserializeObject<JavascriptDataModelBase<ScormTrace>>(data);
            InsertOrUpdateCourseDetails(converted.Data.Authorization, converted.Data.CourseId, UserCourseStatus.Started);
            TrainingData.InsertCourseUserLog(new CourseUserLog
            {
                AuthorizationToken = converted.Data.Authorization,
                Tag = converted.Data.Trace,
                CreatedDatetime = DateTime.Now
            });
            // Matching is a case-insensitive substring search. Only the first check string found
            // in the trace triggers completion handling, and the method then returns.
            foreach (string checkString in converted.Data.SuccessCheckString)
            {
                if (converted.Data.Trace.ToLower().Contains(checkString.ToLower()))
                {
                    // The result kept in the trace's "cmi.suspend_data" is parsed as a ScormResult,
                    // and its IsPassed value decides between Passed and Failed; a trace with no
                    // result counts as Failed.
                    var traceResult = converted.Data.ScormResult;
                    TrainingData.UpdateCourseAuthorization(converted.Data.Authorization, traceResult?.IsPassed == true ? UserCourseStatus.Passed : UserCourseStatus.Failed);
                    TrainingData.CourseCompleted(converted.Data.CourseId);
                    // Up to three upload attempts run back to back with no delay. For example, one
                    // failure followed by a success uses two attempts.
                    var retryCount = 0;
                    while (retryCount < 3)
                    {
                        retryCount++;
                        var result = await UpdateUserTraceAsync(converted.Data);
                        if (result)
                        {
                            return;
                        }
                    }

                    // This is reached only when every attempt has failed, so the user is told to
                    // reopen the training page.
                    if (retryCount == 3)
                    {
                        DependencyService.Get<INotification>().Alert("Error while uploading data, Kindly close and open the training page", TSpan.TLong);
                    }
                    return;
                }
            }
        }

        /// <summary>
        /// Handles the alert
        /// </summary>
        /// <param name="data"></param>
        private static void AlertPopup (string data)
        {
            JavascriptDataModelBase<ScriptAlertBase> converted = JsonConvert.DeserializeObject<JavascriptDataModelBase<ScriptAlertBase>>(data);
            // The alert task is not awaited, so this method returns at once.
            // WebViewPage.BackAction is handed to the alert together with the OK label.
            _ = Alert.ShowAlertAsync(converted.Data.Title, converted.Data.Message, "OK", WebViewPage.BackAction);
        }

        private static void Report(string data)
        {
            var converted = JsonConvert.DeserializeObject<JavascriptDataModelBase<Download>>(data);
            // The stored notification is looked up by the id the page sent and tagged as a report,
            // and then the download starts without being awaited.
            var notification = NotificationData.NotificationDetail(converted.Data.NotificationId);
            notification.AdditionalNotificationTypeId = NotificationType.Report;
            _ = DownloadFileAsync(notification);
        }

        /// <summary>
        /// Returns true when the server already records the course as complete. Otherwise,
        /// including when that check fails, it sends the completion with the trace and returns the
        /// result of the send.
        /// </summary>
        private static async Task<bool> UpdateUserTraceAsync (ScormTrace data)
        {
            var isCompletedResponse = await ManagerService.GetIsCourseComplete(data.CourseId);
            if (!isCompletedResponse.Success || !isCompletedResponse.Result)
            {
                return await ManagerService.SendCompletedCourseAsync(data.Authorization, data.CourseId, data.Trace);
            }
           return isCompletedResponse.Success && isCompletedResponse.Result;
        }

        /// <summary>
        /// Stores the course authorization and marks a not started training as started
        /// </summary>
        /// <param name="token"></param>
        /// <param name="courseId"></param>
        /// <param name="userCourseStatus"></param>
        private static void InsertOrUpdateCourseDetails (Guid token, int courseId, UserCourseStatus userCourseStatus)
        {
            TrainingData.InsertOrReplaceCourseAuthorization(new CourseAuthorization
            {
                AuthorizationToken = token,
                CourseId = courseId,
                UserCourseStatusId = userCourseStatus,
                CreatedDatetime = DateTime.Now
            });
            // The status text is compared case-insensitively and a null status skips the update,
            // so only a course still marked not started changes.
            if (TrainingData.TrainingStatus(courseId)?.ToLower() == "not started")
            {
                TrainingData.UpdateTrainingStatus(courseId);
            }
        }

        /// <summary>
        /// Download the report
        /// </summary>
        /// <param name="notification"></param>
        /// <returns></returns>
        private static async Task DownloadFileAsync(Notification notification)
        {
            string server = null;
            // SRVTag is optional; without it, the content request is sent with a null server.
            if (notification.AdditionalKeyValuePairs.ContainsKey("SRVTag"))
            {
                server = notification.AdditionalKeyValuePairs["SRVTag"].ReplaceUrl(false);
            }

            ServiceResponse<string> base64 = null;
            string title = null;
            try
            {
                // The loading page is shown after a 400 ms delay on the UI thread, and the finally
                // block hides it after the same delay.
                Device.BeginInvokeOnMainThread(async () =>
                {
                    await Task.Delay(400);
                    DependencyService.Get<ILoading>().ShowLoadingPage();
                });
                // The fetch and the title choice run on a worker thread. ConfigureAwait(true)
                // returns to the captured context for the platform calls below.
                await Task.Run(async () =>
                {
                    base64 = await NotificationService.GetContent(notification.AdditionalKeyValuePairs["Url"].ReplaceUrl(true), server);

                    // Title priority: PAGE_TITLE first, then COURSETITLE, then the notification's
                    // own title.
                    if (notification.AdditionalKeyValuePairs.ContainsKey("PAGE_TITLE"))
                    {
                        title = notification.AdditionalKeyValuePairs["PAGE_TITLE"];
                    }
                    else if (notification.AdditionalKeyValuePairs.ContainsKey("COURSETITLE"))
                    {
                        title = notification.AdditionalKeyValuePairs["COURSETITLE"];
                    }
                    else
                    {
                        title = notification.Title;
                    }
                }).ConfigureAwait(true);
            }
            catch (Exception ex)
            {
                DependencyService.Get<ILoggerException>().LogErrors("JavascriptAdapter", "DownloadFileAsync",
                    ex.Message, ex, ex.StackTrace);
            }
            finally
            {
                Device.BeginInvokeOnMainThread(async () =>
                {
                    await Task.Delay(400);
                    DependencyService.Get<ILoading>().HideLoadingPage();
                });
            }

            // Android receives the title as given. iOS receives it with "Certificate" appended, so
            // "Safety" becomes "SafetyCertificate". Other platforms receive nothing.
            if(Device.RuntimePlatform == "Android")
            {
                DependencyService.Get<IFileDialogActivity>().FileDialogActivity(base64?.Result ?? string.Empty, title);
            }
            else if (Device.RuntimePlatform == "iOS")
            {
                DependencyService.Get<IDownloadFile>().DownloadFile(base64?.Result ?? string.Empty, $"{title}Certificate");
            }

        }
    }
}
