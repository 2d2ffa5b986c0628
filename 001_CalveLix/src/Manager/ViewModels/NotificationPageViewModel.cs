/*
 * Drives the notification list page. LoadDataAsync, reached through the static LoadDataAction or
 * after a sync ends, first deletes expired notifications and the upload items of courses the
 * server reports complete. It then reads stored notifications and shows them newest first, or
 * shows an empty-state message. A private _isSyncing flag links the two paths: a load that starts
 * during a sync sets it, and the next sync completion, connectivity drop or failure triggers one
 * more load. Tapping a row's image opens the detail popup, and tapping the row hands the
 * notification to the shared navigation helper.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;
using System.Windows.Input;
using CalveLix.Shared.Api;
using CalveLix.Shared.Data;
using CalveLix.Shared.Data.Manager;
using CalveLix.Shared.Forms.ViewModels;
using CalveLix.Shared.Models.Manager;
using CalveLix.Shared.Sync;
using Manager.Views.Popups;
using Rg.Plugins.Popup.Services;
using Xamarin.Forms;

namespace Manager.ViewModels
{
    public class NotificationPageViewModel : BaseViewModel
    {
        #region Fields
        /// <summary>
        /// Starts true so the empty-state view shows before the first load; afterwards,
        /// IsDataVisible keeps it as its inverse.
        /// </summary>
        bool _isNoDataVisible = true;
        bool _isDataVisible;
        bool _isIndicatorVisible;
        bool _isSyncing;
        Notification _notification;
        ObservableCollection<Notification> _notificationList;
        string _dataInfo;
        #endregion

        #region Properties
        public bool IsNoDataVisible
        {
            set
            {
                if (_isNoDataVisible != value)
                {
                    _isNoDataVisible = value;
                    OnPropertyChanged(nameof(IsNoDataVisible));
                }
            }
            get { return _isNoDataVisible; }
        }
        public bool IsDataVisible
        {
            set
            {
                if (_isDataVisible != value)
                {
                    // Updates the paired flag before its own field, so the two stay opposite
                    // whenever IsDataVisible changes; setting the same value again changes
                    // neither.
                    IsNoDataVisible = !value;
                    _isDataVisible = value;

                    OnPropertyChanged(nameof(IsDataVisible));
                }
            }
            get { return _isDataVisible; }
        }

        public string DataInfo
        {
            set
            {
                if (_dataInfo != value)
                {
                    _dataInfo = value;
                    OnPropertyChanged(nameof(DataInfo));
                }
            }
            get { return _dataInfo; }
        }

        public bool IsIndicatorVisible
        {
            set
            {
                if (_isIndicatorVisible != value)
                {
                    _isIndicatorVisible = value;
                    OnPropertyChanged(nameof(IsIndicatorVisible));
                }
            }
            get { return _isIndicatorVisible; }
        }
        public Notification Notification
        {
            set
            {
                if (_notification != value)
                {
                    _notification = value;
                    OnPropertyChanged(nameof(Notification));
                }
            }
            get { return _notification; }
        }

        public ObservableCollection<Notification> NotificationList
        {
            set
            {
                if (_notificationList != value)
                {
                    _notificationList = value;
                    OnPropertyChanged(nameof(NotificationList));
                }
            }
            get { return _notificationList; }
        }

        public ICommand ImageCommand { get; set; }
        public ICommand GridCommand { get; set; }
        /// <summary>
        /// Static entry point for triggering a reload; each new instance replaces it with its own
        /// LoadDataAsync.
        /// </summary>
        public static Action LoadDataAction { get; set; }
        #endregion

        #region Constructors
        public NotificationPageViewModel()
        {
            GridCommand = new Command(OnNotificationSelected);
            ImageCommand = new Command(OnImageSelected);

            //To remove the event if already registered
            SyncService.Instance.SyncCompleted -= SyncEvent_Fails;
            SyncService.Instance.SyncConnectivityDrop -= SyncEvent_Fails;
            SyncService.Instance.SyncFailed -= SyncEvent_Fails;

            //To add the event 
            SyncService.Instance.SyncCompleted += SyncEvent_Fails;
            // Completion, connectivity drop and failure all go to the same handler, since each one
            // ends the sync, and any load that saw the sync running can then run again.
            SyncService.Instance.SyncConnectivityDrop += SyncEvent_Fails;
            SyncService.Instance.SyncFailed += SyncEvent_Fails;
            
            if (LoadDataAction != null)
                LoadDataAction = null;

            LoadDataAction += LoadDataAsync;
        }

        void SyncEvent_Fails()
        {
            try
            {
                // Reloads only when an earlier load saw a sync in progress, and clears the flag
                // first so that one sync end gives one reload. For example, opening the page
                // mid-sync shows "Searching for Notifications", and SyncCompleted then loads the
                // list.
                if (_isSyncing)
                {
                    _isSyncing = false;
                    LoadDataAsync();
                }
            }
            catch (Exception ex)
            {
                DependencyService.Get<CalveLix.Shared.Forms.Interfaces.ILoggerException>().LogErrors(nameof(NotificationPageViewModel), nameof(SyncEvent_Fails), ex.Message, ex, ex.StackTrace);
            }
        }
        #endregion

        #region Methods

        void OnImageSelected(object obj)
        {
            try
            {
                // The command parameter is the tapped Grid, whose BindingContext is the
                // notification row.
                Grid gridTab = (obj as Grid);
                Notification notification = gridTab.BindingContext as Notification;                

                // The popup is created before LoadDataAction is invoked, and false selects the
                // popup's plain title-and-description view for this notification.
                PopupNavigation.Instance.PushAsync(new NotificationAlertPopup());

                NotificationAlertPopupViewModel.LoadDataAction?.Invoke(notification, false);
            }
            catch (Exception ex)
            {
                DependencyService.Get<CalveLix.Shared.Forms.Interfaces.ILoggerException>().LogErrors(nameof(NotificationPageViewModel), nameof(OnImageSelected), ex.Message, ex, ex.StackTrace);
            }
        }

        /// <summary>
        /// Declared async void, matching the parameterless Action it is stored in. Any exception,
        /// including one thrown after an await, is caught here and logged, which ends the load at
        /// that step.
        /// </summary>
        async void LoadDataAsync()
        {
            try
            {
                // Expired notifications are removed before the list is read, so this load does not
                // list them.
                NotificationData.DeleteExpiredNotifications();

                if (SyncService.Instance.IsSynchronizing)
                {
                    // Remembered so that SyncEvent_Fails reloads once the running sync ends.
                    _isSyncing = true;
                }
                
                // Course ids with a Passed or Failed status are checked with the server one at a
                // time; each awaited call finishes before the next one starts.
                List<int> courseIds = TrainingData.GetCourseIds(UserCourseStatus.Passed, UserCourseStatus.Failed);
                if (courseIds.Count > 0)
                {
                    foreach (int courseId in courseIds)
                    {
                        ServiceResponse<bool> isComplete =await ManagerService.GetIsCourseComplete(courseId);

                        // Upload items are deleted only when the call succeeded and the server
                        // answered true; a failed call or a false answer keeps them for a later
                        // load.
                        if (isComplete.Success && isComplete.Result)
                        {
                            TrainingData.DeleteUploadItems(courseId: courseId);
                        }
                    }                   
                }

                var notificationList = NotificationData.GetNotifications();
                // Null means nothing is stored, and the message depends on whether a sync is still
                // running. An empty but non-null list takes the data path below with no rows.
                if (notificationList == null)
                {
                    DataInfo = SyncService.Instance.IsSynchronizing ? "Searching for Notifications" : "No information to display.";
                    IsDataVisible = false;
                    return;
                }
                // Sorts newest first by converting CreatedDatetime with Convert.ToDateTime; a
                // value that cannot be converted throws and is logged, leaving the previous list
                // shown.
                NotificationList = new ObservableCollection<Notification>(notificationList.OrderByDescending(x => Convert.ToDateTime(x.CreatedDatetime)));
                IsDataVisible = true;
            }
            catch (Exception ex)
            {
                DependencyService.Get<CalveLix.Shared.Forms.Interfaces.ILoggerException>().LogErrors(nameof(NotificationPageViewModel), nameof(LoadDataAsync), ex.Message, ex, ex.StackTrace);
            }
        }

        void OnNotificationSelected(object obj)
        {
            try
            {
                Grid gridTab = (obj as Grid);
                Notification notification = gridTab.BindingContext as Notification;

                // Navigation for the selected notification is left to
                // CommonClass.NotificationNavigation.
                CommonClass.NotificationNavigation.OnNotificationSelected(notification);
            }
            catch (Exception ex)
            {
                DependencyService.Get<CalveLix.Shared.Forms.Interfaces.ILoggerException>().LogErrors(nameof(NotificationPageViewModel), nameof(OnNotificationSelected), ex.Message, ex, ex.StackTrace);
            }
        }
        #endregion
    }
}
