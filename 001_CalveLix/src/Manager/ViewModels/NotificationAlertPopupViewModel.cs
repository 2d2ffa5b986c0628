/*
 * Supplies the title and key/value rows shown in the notification popup. A caller invokes the
 * static LoadDataAction, which reaches Loaddata on the most recently constructed instance. The
 * bool argument picks between notification-specific detail (qualification or alert) and a plain
 * title-and-description view. The two visibility flags tell the view which layout to show, and
 * DoneCommand closes the popup.
 */
using System;
using System.Collections.Generic;
using System.Windows.Input;
using CalveLix.Shared;
using CalveLix.Shared.Forms.Interfaces;
using CalveLix.Shared.Forms.ViewModels;
using CalveLix.Shared.Models.Manager;
using Rg.Plugins.Popup.Services;
using Xamarin.Forms;

namespace Manager.ViewModels
{
    public class NotificationAlertPopupViewModel : BaseViewModel
    {
        string _title;
        bool _isAlertVisible;
        bool _isDescriptionVisible;
        Dictionary<string, string> _alertDetails;

        public bool IsAlertVisible
        {
            set
            {
                if (_isAlertVisible != value)
                {
                    _isAlertVisible = value;
                    OnPropertyChanged(nameof(IsAlertVisible));
                }
            }
            get { return _isAlertVisible; }
        }

        public bool IsDescriptionVisible
        {
            set
            {
                if (_isDescriptionVisible != value)
                {
                    _isDescriptionVisible = value;
                    OnPropertyChanged(nameof(IsDescriptionVisible));
                }
            }
            get { return _isDescriptionVisible; }
        }
        public string Title
        {
            set
            {
                if (_title != value)
                {
                    _title = value;
                    OnPropertyChanged(nameof(Title));
                }
            }
            get { return _title; }
        }       

        public Dictionary<string, string> AlertDetails
        {
            set
            {
                if (_alertDetails != value)
                {
                    _alertDetails = value;
                    OnPropertyChanged(nameof(AlertDetails));
                }
            }
            get { return _alertDetails; }
        }

        public ICommand DoneCommand { get; set; }

        public static Action<Notification,bool> LoadDataAction { get; set; }

        public NotificationAlertPopupViewModel()
        {
            DoneCommand = new Command(OnDoneClickedAsync);

            // Clearing before adding keeps exactly one handler, the newest instance's, so one
            // invoke fills one popup instead of every earlier one.
            if (LoadDataAction != null)
                LoadDataAction = null;

            LoadDataAction += Loaddata;
        }

        void OnDoneClickedAsync(object obj)
        {            
            // PopAsync is not awaited, so the command returns while the popup is still closing.
            PopupNavigation.Instance.PopAsync();
        }

        void Loaddata(Notification notification,bool isNotification)
        {
            try
            {
                // With isNotification true and a type other than Qualification or Alert, or with
                // that type's pairs null, neither branch runs and the previous Title and rows stay
                // in place.
                if (isNotification)
                {
                    // Qualification rows need all six fixed keys in AdditionalKeyValuePairs, and
                    // several source keys differ in case from their row labels; for example,
                    // "category" feeds "Category". A failed lookup is caught below and logged,
                    // leaving the earlier title and rows.
                    if (notification.NotificationTypeId == NotificationType.Qualification && notification.AdditionalKeyValuePairs != null)
                    {
                        Title = "Qualification Details";
                        AlertDetails = new Dictionary<string, string>
                        {
                            { "Name",notification.AdditionalKeyValuePairs["Name"]},
                            { "Due date",notification.AdditionalKeyValuePairs["Due date"]},
                            { "Renewal period",notification.AdditionalKeyValuePairs["Renewal period"]},
                            { "Category",notification.AdditionalKeyValuePairs["category"]},
                            { "Is Mandatory",notification.AdditionalKeyValuePairs["mandatory"]},
                            { "Status",notification.AdditionalKeyValuePairs["status"]},
                        };
                    }
                    else if (notification.NotificationTypeId == NotificationType.Alert && notification.AdditionalDataKeyValuePairs != null)
                    {
                        // Alert rows come from AdditionalDataKeyValuePairs and keep only keys that
                        // start with an underscore: "_site" becomes "site" passed through
                        // ToUpperFirstLetter, while a plain "site" is skipped. If two keys end up
                        // with the same label, Add throws and the catch logs it.
                        Title = "Alert Details";
                        AlertDetails = new Dictionary<string, string>();
                        foreach (var item in notification.AdditionalDataKeyValuePairs)
                        {
                            if (item.Key.StartsWith("_"))
                            {
                                AlertDetails.Add(item.Key.Remove(0, 1).ToUpperFirstLetter(), item.Value);
                            }
                        }
                    }
                }
                else
                {
                    // Plain view: the title and description are prefixed with a tab and a space so
                    // their values are indented.
                    Title = "Notification Detail";
                    AlertDetails = new Dictionary<string, string>
                        {
                            { "Title","\t " +notification.Title},
                            { "Description","\t " +notification.Description},
                        };
                    if (notification.AdditionalKeyValuePairs != null && notification.AdditionalKeyValuePairs.ContainsKey("AdditionalDescription"))
                    {
                        // Local tags are replaced first, then each "<br>" becomes
                        // Environment.NewLine, so an HTML break becomes a real line break.
                        var additionalDescription = notification.AdditionalKeyValuePairs["AdditionalDescription"].ReplaceLocalTagValue();                        
                        additionalDescription = additionalDescription.Replace("<br>", Environment.NewLine);
                        AlertDetails.Add("Additional Description", $"\t {additionalDescription}");
                    }
                }
                // The flags are set only after the rows are built, so a failed load leaves the
                // previous layout flags unchanged; here they are given opposite values.
                IsAlertVisible = isNotification;
                IsDescriptionVisible = !isNotification;
            }
            catch (Exception ex)
            {
                DependencyService.Get<ILoggerException>().LogErrors(nameof(NotificationAlertPopupViewModel), nameof(Loaddata), ex.Message, ex, ex.StackTrace);
            }
        }
    }
}
