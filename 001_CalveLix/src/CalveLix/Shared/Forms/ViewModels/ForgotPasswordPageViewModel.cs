/*
 * Drives the forgotten-password screen: it validates the typed email, asks RegistrationService to
 * send a reset, and switches between the form, a busy indicator, an error message and a success
 * view through bound flags. Submit checks run in order: network reachable, email not blank, email
 * pattern, then the service call. Each failed check stops early with a toast or a message. Back
 * pops a modal page, while the sign-in link replaces the whole main page. Exceptions in the
 * handlers are logged through ILoggerException rather than rethrown.
 */
using System;
using System.Windows.Input;
using CalveLix.Shared.Api;
using CalveLix.Shared.Network;
using CalveLix.Shared.Forms.Components.Accounts.Views;
using CalveLix.Shared.Forms.Interfaces;
using Xamarin.Forms;

namespace CalveLix.Shared.Forms.ViewModels
{
    public class ForgotPasswordPageViewModel : BaseViewModel
    {
        private string _email;
        private string _msgText;
        private bool _isMsgVisible;
        private bool _isIndicatorVisible;
        private bool _isSuccessVisible;
        private bool _isForgotPasswordVisible;

        /// <summary>
        /// Colour of the message text, which the handlers set to the same error colour before each
        /// error message.
        /// </summary>
        Color _msgColor;

        public ICommand SetSignInPageCommand { get; set; }
        public ICommand BackCommand { get; set; }
        public ICommand SubmitCommand { get; set; }

        public Color MsgColor
        {
            get
            {
                return _msgColor;
            }

            set
            {
                if (_msgColor != value)
                {
                    _msgColor = value;
                    OnPropertyChanged("MsgColor");
                }
            }
        }

        public string Email
        {
            get
            {
                return _email;
            }

            set
            {
                // Like the other properties, a change is announced only when the new value
                // differs.
                if (_email != value)
                {
                    _email = value;
                    OnPropertyChanged("Email");
                }
            }
        }

        public string MsgText
        {
            get
            {
                return _msgText;
            }

            set
            {
                if (_msgText != value)
                {
                    _msgText = value;
                    OnPropertyChanged("MsgText");
                }
            }
        }

        public bool IsMsgVisible
        {
            get
            {
                return _isMsgVisible;
            }

            set
            {
                if (_isMsgVisible != value)
                {
                    _isMsgVisible = value;
                    OnPropertyChanged("IsMsgVisible");
                }
            }
        }

        public bool IsForgotPasswordVisible
        {
            get
            {
                return _isForgotPasswordVisible;
            }

            set
            {
                if (_isForgotPasswordVisible != value)
                {
                    _isForgotPasswordVisible = value;
                    OnPropertyChanged("IsForgotPasswordVisible");
                }
            }
        }

        public bool IsSuccessVisible
        {
            get
            {
                return _isSuccessVisible;
            }

            set
            {
                if (_isSuccessVisible != value)
                {
                    _isSuccessVisible = value;
                    OnPropertyChanged("IsSuccessVisible");
                }
            }
        }

        public bool IsIndicatorVisible
        {
            get => _isIndicatorVisible;
            set
            {
                if (_isIndicatorVisible != value)
                {
                    _isIndicatorVisible = value;
                    OnPropertyChanged("IsIndicatorVisible");
                }
            }
        }

        public ForgotPasswordPageViewModel()
        {
            BackCommand = new Command(OnBackClicked);
            SubmitCommand = new Command(OnSubmitClicked);
            SetSignInPageCommand = new Command(OnSetSignInPageTapped);
            // Starting state shows the form with success and indicator hidden, and the message
            // flag keeps its default of false.
            IsIndicatorVisible = false;
            IsSuccessVisible = false;
            IsForgotPasswordVisible = true;
        }

        void OnSetSignInPageTapped(object obj)
        {
            try
            {
                // Replaces the main page instead of popping, so the previous page stack is
                // discarded.
                Application.Current.MainPage = new LoginPage();
            }
            catch (Exception ex)
            {
                DependencyService.Get<ILoggerException>().LogErrors("ForgotPasswordPageViewModel", "OnSetSignInPageTapped", ex.Message, ex, ex.StackTrace);
            }
        }

        async void OnSubmitClicked(object obj)
        {
            try
            {
                //test internet access
                if (AppSettings.SyncSettings.DeviceNetwork.GetNetworkState() == NetworkState.NotReachable)
                {
                    // When the network is unreachable, only a long toast is shown and the form
                    // keeps its state.
                    DependencyService.Get<INotification>().Alert("Cannot send password reminder at this time, please check internet connection", TSpan.TLong);
                    return;
                }

                // Clearing the previous message first means each submit shows at most one fresh
                // error.
                MsgText = string.Empty;
                IsMsgVisible = false;

                if (Device.RuntimePlatform == "Android")
                {
                    // The keyboard is hidden explicitly only on Android.
                    DependencyService.Get<IKeyboardHelper>().HideKeyboard();
                }

                if (string.IsNullOrWhiteSpace(Email))
                {
                    MsgColor = Color.FromHex("#FF2635");
                    MsgText = "Please enter your email address";
                    IsMsgVisible = true;
                    return;
                }

                if (
                    !System.Text.RegularExpressions.Regex.Match(Email,
                            CalveLix.Constants.REGEX_EMAIL)
                        .Success)
                {
                    MsgColor = Color.FromHex("#FF2635");
                    MsgText = "The email entered is not a valid email address";
                    IsMsgVisible = true;
                    return;
                }

                // Validation failures return before this point, so they never show the indicator.
                IsIndicatorVisible = true;

                // The email is sent exactly as typed, and the await lets the screen update while
                // the request runs.
                ServiceResponse<bool> response = await RegistrationService.ForgottenPasswordAsync(Email);
                if (response.Success)
                {
                    // On success the form is swapped for the success view.
                    IsIndicatorVisible = false;
                    IsSuccessVisible = true;
                    IsForgotPasswordVisible = false;
                }
                else
                {
                    // Any failure shows the message area in the error colour before the text is
                    // chosen from the error code.
                    MsgColor = Color.FromHex("#FF2635");
                    IsMsgVisible = true;

                    switch (response.ErrorCode)
                    {
                        // The value -1, the three reset-failure codes and any code not listed here
                        // share one retry message.
                        default:
                        case -1:
                        case (int)ResponseErrorCode.ECPasswordResetFailed:
                        case (int)ResponseErrorCode.ECPasswordResetFailed2:
                        case (int)ResponseErrorCode.ECPasswordResetFailed3:
                            MsgText = @"Could not send password reminder, please try again";
                            break;
                        case (int)ResponseErrorCode.ECUserAccountDoesNotExist://user account does not exist
                            MsgText = @"Sorry but that Email address is not recognised";
                            break;
                        case (int)ResponseErrorCode.ECAccountLocked:
                            MsgText = @"Password cannot be reset as the account is locked";
                            break;
                        case (int)ResponseErrorCode.ECAccountRetired:
                            MsgText = @"Password cannot be reset as the account is retired";
                            break;
                        case (int)ResponseErrorCode.ECAccountNotActive:
                            MsgText = @"Password cannot be reset as the account has not been activated";
                            break;
                    }
                }

                // Reached after success or any error code, and hides the indicator.
                IsIndicatorVisible = false;
            }
            catch (Exception ex)
            {
                // Errors from the checks or the service call are logged, and the flags stay as
                // they were when the exception was thrown.
                DependencyService.Get<ILoggerException>().LogErrors("ForgotPasswordPageViewModel", "OnSubmitClicked", ex.Message, ex, ex.StackTrace);
            }
        }

        async void OnBackClicked(object obj)
        {
            try
            {
                // Assumes this page was shown modally, and any failure to pop is logged.
                await Application.Current.MainPage.Navigation.PopModalAsync();
            }
            catch (Exception ex)
            {
                DependencyService.Get<ILoggerException>().LogErrors("ForgotPasswordPageViewModel", "OnBackClicked", ex.Message, ex, ex.StackTrace);
            }
        }
    }
}
