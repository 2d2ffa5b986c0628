/*
 * Backs an alert popup by copying the message, title and button texts from the static Alert class
 * when it is constructed. The visibility flags read Alert live. Yes and No close the top popup
 * through Rg.Plugins.Popup and then report true or false to Alert.OnTapAction, while Cancel only
 * closes it. Alert must therefore be filled before this view model is created.
 */
using System;
using System.Windows.Input;
using CalveLix.Shared.Forms.Components.Alerts;
using Rg.Plugins.Popup.Services;
using Xamarin.Forms;

namespace CalveLix.Shared.Forms.ViewModels
{
    public class AlertPopupViewModel : BaseViewModel
    {

        string _alertText;

        string _headingText;

        string _confirmText;

        string _noText;

        public string HeadingText
        {
            get
            {
                
                return _headingText;
            }
            set
            {
                // Change notifications fire only when the value differs, so assigning the same
                // text again raises nothing.
                if (_headingText != value)
                {
                    _headingText = value;
                    OnPropertyChanged ("HeadingText");
                }
            }
        }

        public string NoText
        {
            get
            {
                
                return _noText;
            }
            set
            {
                if (_noText != value)
                {
                    _noText = value;
                    OnPropertyChanged("NoText");
                }
            }
        }
        public string AlertText
        {
            get
            {
                
                return _alertText;
            }
            set
            {
                if (_alertText != value)
                {
                    _alertText = value;
                    OnPropertyChanged("AlertText");
                }
            }
        }

        public string ConfirmText
        {
            get
            {
                
                return _confirmText;
            }
            set
            {
                if (_confirmText != value)
                {
                    _confirmText = value;
                    OnPropertyChanged("ConfirmText");
                }
            }
        }

        /// <summary>
        /// These read Alert on each access and never raise a change notification, so a later change
        /// to Alert is not announced to the view.
        /// </summary>
        public bool IsNoVisible => Alert.IsConfirmAlert;
        public bool IsCancelVisible => Alert.IsEditAlert;
        public bool IsDismiss => Alert.IsDismiss;

        public ICommand YesCommand
        {
            get;
            set;
        }

        public ICommand NoCommand
        {
            get;
            set;
        }

        public ICommand CancelCommand
        {
            get;
            set;
        }
        /// <summary>
        /// The texts are copied once, so later changes to Alert's texts do not reach an existing
        /// view model.
        /// </summary>
        public AlertPopupViewModel()
        {
            AlertText = Alert.Message;
            HeadingText = Alert.Title;
            ConfirmText = Alert.ConfirmText;
            NoText = Alert.NoText;

            YesCommand = new Command(OnYesTapped);
            NoCommand = new Command(OnNoClicked);
            CancelCommand = new Command(OnCancelClicked);
        }

        /// <summary>
        /// Closes the popup without invoking OnTapAction, so no answer is reported.
        /// </summary>
        async void OnCancelClicked(object obj)
        {
            await PopupNavigation.Instance.PopAsync(true);
        }

        async void OnNoClicked(object obj)
        {
            
            // The popup is removed before the callback runs, so the callback sees the popup
            // already closed.
            await PopupNavigation.Instance.PopAsync(true);
            
            Alert.OnTapAction?.Invoke(false);
        }

        async void OnYesTapped(object obj)
        {
            
            await PopupNavigation.Instance.PopAsync(true);
            Alert.OnTapAction?.Invoke(true);
        }
    }
}
