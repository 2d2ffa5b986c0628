/*
 * Routes an opened notification to a screen. A notification not stored locally is fetched from
 * the server first; then its type decides the page or popup that opens.
 * App.OnNotificationSelected builds the Notification model that arrives here.
 */
using System;
using System.Collections.Generic;
using System.Runtime.CompilerServices;
using System.Threading.Tasks;
using CalveLix.Shared;
using CalveLix.Shared.Api;
using CalveLix.Shared.Data.Manager;
using CalveLix.Shared.Forms;
using CalveLix.Shared.Forms.Components.Alerts;
using CalveLix.Shared.Forms.Components.WebView;
using CalveLix.Shared.Forms.Interfaces;
using CalveLix.Shared.Forms.ViewModels;
using CalveLix.Shared.Models.Manager;
using CalveLix.Shared.Models.Manager.ApiModel;
using Rg.Plugins.Popup.Services;
using Xamarin.Forms;
using Manager.Views;
using Manager.Views.Popups;
using Manager.ViewModels;

namespace Manager.CommonClass
{
    public  class NotificationNavigation
    {
        private static Notification _notification;
        private static bool _isAllowNavigation = false;
        public static async void OnNotificationSelected(Notification notification)
        {
            _notification = notification;
            _isAllowNavigation = true;
            if (_notification == null)
            {
                return;
            }

            bool isAvail = NotificationData.IsNotificationExists(_notification.NotificationId);

            try
            {
                Device.BeginInvokeOnMainThread(async () => {
                    await Task.Delay(200);
                    DependencyService.Get<ILoading>().ShowLoadingPage();
                });

                await Task.Run(async () => {
                    if (!isAvail)
                    {
                        var response = await NotificationService.GetNotification(_notification.NotificationId == Guid.Empty ? _notification.NotificationGroupId : _notification.NotificationId);
                        if (response.Success)
                        {
                            _isAllowNavigation = true;
                            NotificationData.AddNotification(response.Result);

                            _notification.AdditionalData = response.Result.AdditionalData;
                            _notification.NotificationId = response.Result.NotificationId;
                        }
                        else if (!response.Success && response.ErrorCode == CalveLix.Constants.API_ERRCODE_NOTIFICATIONPERMISSION)
                        {
                            _isAllowNavigation = false;
                            // Access denied.
                            Alert.ShowAlertAsync("Warning", "You do not have the permission to get this notification", "OK");
                        }
                        else
                        {
                            _isAllowNavigation = false;
                            // Show error msg.
                            Alert.ShowAlertAsync("Warning", "Unable to fetch the notification from server", "OK");
                        }
                    }
                }).ConfigureAwait(true);
            }
            catch (Exception ex)
            {
                DependencyService.Get<ILoggerException>().LogErrors(nameof(NotificationNavigation), nameof(OnNotificationSelected), ex.Message, ex, ex.StackTrace, false, true);
            }
            finally
            {
                Device.BeginInvokeOnMainThread(async () => {
                    await Task.Delay(400);
                    DependencyService.Get<ILoading>().HideLoadingPage();
                });
            }

            if (!_isAllowNavigation)
            {
                return;
            }

            WebViewPage.ExitAction = null;
            WebViewPage.ExitAction += ContinueNotificationNavication;
            WebViewPage.ShowCloseConfirmationAlert();
        }

        private static async void ContinueNotificationNavication(bool flag)
        {
            try
            {
                WebViewPage.ExitAction = null;
                if (!flag)
                {
                    return;
                }

                NotificationType notificationType = (_notification.AdditionalNotificationTypeId != NotificationType.Unknown) ? _notification.AdditionalNotificationTypeId : _notification.NotificationTypeId;

                string title = "";
                if (_notification.AdditionalKeyValuePairs.ContainsKey("COURSETITLE"))
                {
                    title = _notification.AdditionalKeyValuePairs["COURSETITLE"];
                }
                else if (_notification.AdditionalKeyValuePairs.ContainsKey("PAGE_TITLE"))
                {
                    title = _notification.AdditionalKeyValuePairs["PAGE_TITLE"];
                }
                else
                {
                    title = _notification.Title;
                }

                switch (notificationType)
                {
                    case NotificationType.Course:

                        int courseId = int.Parse(_notification.AdditionalKeyValuePairs["CourseId"]);
                        var training = CalveLix.Shared.Data.TrainingData.TrainingDetail(courseId);
                        if (training != null && training.Result.Equals("completed", System.StringComparison.CurrentCultureIgnoreCase))
                        {
                            await Alert.ShowAlertAsync("Warning", "Already you completed selected course.", "OK");
                        }
                        else
                        {
                            string url = string.Format(AppSettings.ElearningViewerUrl + "Account/TakeCourseByUserID/?courseID={0}&userEmail={1}&isFromMobile=true", courseId,
                            Uri.EscapeDataString(AppSettings.LocalUser.Username));

                            WebViewPage.IsShowLoading = true;
                            MainMasterDetailPage.PushPageAction?.Invoke(new WebViewPage());
                            WebViewPageViewModel.WebDataLoadAction(title, url);
                        }
                        break;

                    case NotificationType.Qualification:
                        await PopupNavigation.Instance.PushAsync(new NotificationAlertPopup(), true);
                        NotificationAlertPopupViewModel.LoadDataAction?.Invoke(_notification, true);
                        break;

                    case NotificationType.Report:
                        await DownloadFileAsync(_notification);
                        break;

                    case NotificationType.Alert:
                        await PopupNavigation.Instance.PushAsync(new NotificationAlertPopup(), true);
                        NotificationAlertPopupViewModel.LoadDataAction?.Invoke(_notification, true);
                        break;

                    case NotificationType.Html:
                        string htmlUrl = _notification.AdditionalKeyValuePairs["HTML_URL"].Replace("[URL_Manager]", AppSettings.AppSpecificConfig.ManagerUrl);
                        WebViewPage.IsShowLoading = false;

                        MainMasterDetailPage.PushPageAction?.Invoke(new WebViewPage());
                        WebViewPageViewModel.WebDataLoadAction?.Invoke(title, htmlUrl);

                        break;

                    case NotificationType.Html_Source:

                        HtmlWebViewSource htmlWebViewSource = new HtmlWebViewSource
                        {
                            Html = await GetDataAsync(_notification)
                        };

                        WebViewPage.IsShowLoading = false;

                        MainMasterDetailPage.PushPageAction?.Invoke(new WebViewPage());
                        WebViewPageViewModel.WebDataLoadAction?.Invoke(title, htmlWebViewSource);

                        break;
                }
            }
            catch (Exception ex)
            {
                DependencyService.Get<ILoggerException>().LogErrors(nameof(NotificationNavigation), nameof(ContinueNotificationNavication), ex.Message, ex, ex.StackTrace, false, true);
            }
        }

        private static async Task DownloadFileAsync(Notification notification)
        {
            string server = null;
            if (notification.AdditionalKeyValuePairs.ContainsKey("SRVTag"))
            {
                server = notification.AdditionalKeyValuePairs["SRVTag"].ReplaceUrl();
            }

            ServiceResponse<string> base64 = null;
            string title = null;
            try
            {
                Device.BeginInvokeOnMainThread(async () => {
                    await Task.Delay(200);
                    DependencyService.Get<ILoading>().ShowLoadingPage();
                });

                await Task.Run(async () => {
                    base64 = await NotificationService.GetContent(notification.AdditionalKeyValuePairs["Url"].ReplaceUrl(true), server);
                    title = notification.AdditionalKeyValuePairs.ContainsKey("COURSETITLE") ? notification.AdditionalKeyValuePairs["COURSETITLE"]
                        : notification.AdditionalKeyValuePairs.ContainsKey("PAGE_TITLE") ? notification.AdditionalKeyValuePairs["PAGE_TITLE"] : notification.Title;
                }).ConfigureAwait(true);
            }
            catch (Exception ex)
            {
                DependencyService.Get<ILoggerException>().LogErrors(nameof(NotificationNavigation), nameof(DownloadFileAsync), ex.Message, ex, ex.StackTrace, false, true);
            }
            finally
            {
                Device.BeginInvokeOnMainThread(async () => {
                    await Task.Delay(400);
                    DependencyService.Get<ILoading>().HideLoadingPage();
                });
            }

            if (Device.RuntimePlatform == "Android")
            {
                DependencyService.Get<IFileDialogActivity>().FileDialogActivity(base64?.Result ?? string.Empty, title);
            }
            else if (Device.RuntimePlatform == "iOS")
            {
                var persFolderPath = System.Environment.GetFolderPath(
                System.Environment.SpecialFolder.MyDocuments);
                byte[] bytes = Convert.FromBase64String(base64?.Result ?? string.Empty);

                string fileName = $"{title} Certificate";
                foreach (char invalidChar in System.IO.Path.GetInvalidFileNameChars())
                {
                    fileName = fileName.Replace(invalidChar, '_');
                }

                System.IO.File.WriteAllBytes(System.IO.Path.Combine(
                             persFolderPath, fileName),
                             bytes);
            }
        }

        public static async Task<string> GetDataAsync(Notification notification)
        {
            Device.BeginInvokeOnMainThread(async () => {
                await Task.Delay(200);
                DependencyService.Get<ILoading>().ShowLoadingPage();
            });
            string htmlSource = string.Empty;
            try
            {
                NotificationContentInfoParam notificationContentInfoParam;
                int contentId = Convert.ToInt32(notification.AdditionalKeyValuePairs["ContentId"]);
                if (NotificationData.NotificationContent(contentId) == null)
                {
                    notificationContentInfoParam = new NotificationContentInfoParam
                    {
                        Sys_NotificationContent = NotificationData.GetAllNotificationPrimaryDataContents() ?? new List<NotificationContentPrimaryDataTable>(),
                        Sys_NotificationTemplate = NotificationData.GetAllNotificationPrimaryDataTemplates()
                    };

                    notificationContentInfoParam.Sys_NotificationContent.Add(new NotificationContentPrimaryDataTable
                    {
                        NotificationContentID = contentId,
                        LastUpdateDateTime = null
                    });

                    await Task.Run(async () =>
                    {
                        var response = await NotificationService.GetNotificationContentDetails(notificationContentInfoParam);
                        if (response.Success)
                        {
                            var contentResult = response.Result;
                            if (contentResult.Sys_NotificationContent != null)
                            {
                                foreach (var content in contentResult.Sys_NotificationContent)
                                {
                                    NotificationData.InsertOrReplaceNotificationContent(content);
                                }
                            }

                            if (contentResult.Sys_NotificationTemplate != null)
                            {
                                foreach (var template in contentResult.Sys_NotificationTemplate)
                                {
                                    NotificationData.InsertOrReplaceNotificationTemplate(template);
                                }
                            }

                            htmlSource = await GetHtmlSource(notification);
                        }

                    }).ConfigureAwait(true);
                }
                else
                {
                    htmlSource = await GetHtmlSource(notification);
                }
            }
            catch (Exception ex)
            {
                DependencyService.Get<ILoggerException>().LogErrors(nameof(NotificationNavigation), nameof(GetDataAsync), ex.Message, ex, ex.StackTrace);
            }
            finally
            {
                Device.BeginInvokeOnMainThread(async () => {
                    await Task.Delay(400);
                    DependencyService.Get<ILoading>().HideLoadingPage();
                });
            }

            return htmlSource;
        }

        public static async Task<string> GetHtmlSource(Notification notification)
        {
            NotificationContentTable notificationContent = NotificationData.NotificationContent(Convert.ToInt32(notification.AdditionalKeyValuePairs["ContentId"]));
            NotificationTemplateTable notificationTemplate = NotificationData.NotificationTemplate(notificationContent.NotificationTemplateID);

            string htmlSource = notificationTemplate.Body.Replace("[BODY]", notificationContent.Body);
            htmlSource = htmlSource.Replace("[DATETIME]", notification.DisplayCreatedDatetime);
            foreach (KeyValuePair<string, string> pair in notification.AdditionalKeyValuePairs)
            {
                htmlSource = htmlSource.Replace("[" + pair.Key + "]", pair.Value);
            }

            string logoImage = "largelogo.png";
            if (notification.AdditionalKeyValuePairs.ContainsKey("ORGLOGO"))
            {
                string imgUrl = notification.AdditionalKeyValuePairs["ORGLOGO"];
                if (!string.IsNullOrEmpty(imgUrl))
                {
                    logoImage = imgUrl;
                }
            }

            htmlSource = htmlSource.Replace("[HEADERLOGO]", "<img src='[URL_MANAGER]img/" + logoImage + "' />");

            htmlSource = htmlSource.Replace("[URL_MANAGER]", AppSettings.AppSpecificConfig.ManagerUrl);

            if (notificationContent.HasAdditionalData)
            {
                if (string.IsNullOrEmpty(notification.AdditionalData))
                {
                    var response = await NotificationService.GetNotificationAdditionaldata(notification.NotificationId);
                    if (response.Success)
                    {
                        NotificationData.UpdateAdditionalData(notification.NotificationId, response.Result);
                        notification = NotificationData.NotificationDetail(notification.NotificationId);
                    }
                }

                if (!string.IsNullOrEmpty(notification.AdditionalData))
                {
                    foreach (KeyValuePair<string, string> pair in notification.AdditionalDataKeyValuePairs)
                    {
                        htmlSource = htmlSource.Replace($"[{pair.Key}]", pair.Value);
                    }
                }
            }

            return htmlSource.ReplaceLocalTagValue(notification);
        }
    }
}
