/*
 * Signs the user out, first making sure completed work is uploaded. StartAsync may stop with an
 * alert or a network toast. Otherwise it hooks handlers to the sync service's events and starts an
 * upload, or, with nothing pending, goes straight to ReadyToLogout. ReadyToLogout detaches those
 * handlers on the main thread and then shows a failure alert, asks for confirmation that routes to
 * LogOff through _confirmAction, or calls LogOff directly. LogOff clears app state and replaces
 * the main page with a fresh login page.
 */
using System;
using System.Threading.Tasks;
using CalveLix.Shared;
using CalveLix.Shared.Forms.Components.Alerts;
using CalveLix.Shared.Forms.Interfaces;
using CalveLix.Shared.Sync;
using Xamarin.Forms;
using CalveLix.Shared.Forms.Components.Accounts.Views;
using Xamarin.Essentials;
using CalveLix.Shared.Network;

namespace CalveLix.Shared.Forms.Components.Accounts
{
    public static class SignOut
    {
        /// <summary>
        /// Callback handed to the confirmation alerts; because it is publicly settable, replacing
        /// it changes what a confirmed sign-out does.
        /// </summary>
        public static Action<object> _confirmAction { get; set; }

        /// <summary>
        /// Runs once before the class is first used and leaves LogOff as the only target, so LogOff
        /// receives whatever object the confirmation alert passes.
        /// </summary>
        static SignOut()
        {
            if (_confirmAction != null)
            {
                _confirmAction = null;
            }
            _confirmAction += LogOff;
        }

        public static async Task StartAsync()
        {
            //If there are pending uploads, synchronise before signing out
            if (SyncService.Instance.HasPendingUploads())
            {
                // With auto sync off, sign-out simply stops after the alert; the user has to sync
                // manually and try again.
                if (!AppSettings.SyncSettings.AutoSync)
                {
                    await Alert.ShowAlertAsync("Sync before sign out", "You have completed Tasks waiting to be uploaded. Please synchronise before you sign out", "OK", null, true);
                }
                else
                {
                    //Check if setting is wifi only
                    if (AppSettings.SyncSettings.WifiOnly)
                    {
                        // Under the wifi-only setting, mobile data is not enough; sign-out stops
                        // with a toast and no sync is started.
                        if (!AppSettings.SyncSettings.DeviceNetwork.IsWifiConnected())
                        {
                            DependencyService.Get<INotification>().Alert("Cannot sync at this time, please check internet connection [Turn on WIFI]", TSpan.TShort);
                            return;
                        }
                    }
                    else if (!AppSettings.SyncSettings.DeviceNetwork.IsMobileDataEnabled() && !AppSettings.SyncSettings.DeviceNetwork.IsWifiConnected())
                    {
                        // Without the wifi-only setting, either mobile data or wifi lets the sync
                        // proceed.
                        DependencyService.Get<INotification>().Alert("Cannot sync at this time, please check internet connection", TSpan.TShort);
                        return;
                    }

                    // Removing before adding keeps each handler attached once, so repeated
                    // StartAsync calls do not make ReadyToLogout run several times per event.
                    SyncService.Instance.SyncCompleted -= ReadyToLogout;
                    SyncService.Instance.SyncNotAllowed -= SyncNotAllowed;
                    SyncService.Instance.SyncConnectivityDrop -= ReadyToLogout;

                    // A completed sync and a connectivity drop both lead to ReadyToLogout, which
                    // reads Status to tell success from failure.
                    SyncService.Instance.SyncCompleted += ReadyToLogout;
                    SyncService.Instance.SyncNotAllowed += SyncNotAllowed;
                    SyncService.Instance.SyncConnectivityDrop += ReadyToLogout;

                    // The loading page stays up until ReadyToLogout or SyncNotAllowed hides it.
                    DependencyService.Get<ILoading>().ShowLoadingPage();
                    await SyncService.Instance.RunSynchronizeAsync(true);
                }
            }
            else
            {
                ReadyToLogout();
            }
        }

        private static void ReadyToLogout()
        {
            // Sync events may be raised off the UI thread, so the alerts and the page change are
            // marshalled to the main thread.
            Device.BeginInvokeOnMainThread(async () =>
            {
                SyncService.Instance.SyncCompleted -= ReadyToLogout;
                SyncService.Instance.SyncNotAllowed -= SyncNotAllowed;
                SyncService.Instance.SyncConnectivityDrop -= ReadyToLogout;

                DependencyService.Get<ILoading>().HideLoadingPage();
                //Handle sync failures
                if (SyncService.Instance.Status != SyncStatus.Success)
                {
                    // Any status other than Success blocks sign-out entirely.
                    await Alert.ShowAlertAsync("Warning", "There was a problem uploading your Task. All Tasks must be uploaded in order to Sign Out, please try again.", "OK", null, true);
                }
                //If incomplete audit ask to delete
                else if (AppSettings.SyncData.HasIncompleteAudit())
                {
                    await Alert.ShowConfirmationAlertAsync("Warning", "If a Task is unfinished it's details will be Deleted. Are you sure you want to sign out?", _confirmAction, false, "YES", "NO");
                }
                //If Pending Uploads
                else if (AppSettings.SyncData.HasPendingUploads())
                {
                    // Uploads can still be pending after a successful sync, so the user must
                    // confirm before continuing.
                    await Alert.ShowConfirmationAlertAsync("Warning", "The sync has not completed. Do you wish to proceed?", _confirmAction, false, "YES", "NO");
                }
                else
                {
                    //Else Do log off
                    LogOff(true);
                }
            });
        }

        public static async void LogOff(object obj)
        {
            // The cast requires a boxed bool; false, such as a declined confirmation, does
            // nothing.
            if ((bool)obj)
            {
                //Show loading page
                DependencyService.Get<ILoading>().ShowLoadingPage();
                //Clear async
                await DependencyService.Get<IInitialization>().ClearDownAsync();
                //Push to clean login page
                DependencyService.Get<INotification>().Alert("You have now signed out", TSpan.TLong);
                // Services are reinitialised after ClearDownAsync and before the new LoginPage
                // becomes the main page.
                DependencyService.Get<IInitialization>().Init();
                Application.Current.MainPage = new LoginPage();
                DependencyService.Get<INotification>().CancelAllNotification();
                DependencyService.Get<ILoading>().HideLoadingPage();
            }
        }

        /// <summary>
        /// Ends the sign-out attempt and detaches all three handlers, so a later unrelated sync
        /// cannot trigger sign-out; both parameters are ignored.
        /// </summary>
        private static void SyncNotAllowed(bool wasSyncingAlready, NetworkState state)
        {
            DependencyService.Get<ILoading>().HideLoadingPage();
            DependencyService.Get<INotification>().Alert("Cannot sync at this time, please check internet connection", TSpan.TLong);
            SyncService.Instance.SyncCompleted -= ReadyToLogout;
            SyncService.Instance.SyncConnectivityDrop -= ReadyToLogout;
            SyncService.Instance.SyncNotAllowed -= SyncNotAllowed;
        }
    }
}
