/*
 * Drives the sign-in screen. Two bound fields hold the email and password, a command checks them
 * and calls the account service, and a shared message label and busy indicator report the outcome.
 * After a successful login the code fetches the signed-in account, registers for notifications and
 * stores the push token, then may run a full sync before it opens the main menu. A second command
 * opens the forgot-password page as a modal. Every failure is logged through ILoggerException and
 * not rethrown, so the bound UI keeps whatever state was last set.
 */
using CalveLix.Shared.Forms.Components.Accounts.Views;
using CalveLix.Shared.Forms.Interfaces;
using System;
using System.Windows.Input;
using Xamarin.Forms;
using CalveLix.Shared.Network;

namespace CalveLix.Shared.Forms.ViewModels
{
    public class LoginPageViewModel : BaseViewModel
    {
        public LoginPageViewModel()
        {
            SignInCommand = new Command(OnSignInClickedAsync);
            ForgotPasswordCommand = new Command(OnForgotPasswordTapped);
        }
        #region Properties

        /// <summary>
        /// Like the other properties here, the setter raises PropertyChanged only when the value
        /// changes, so setting the same colour twice causes no rebinding.
        /// </summary>
        private Color _msgColor;
        public Color MsgColor
        {
            get => _msgColor;
            set
            {
                if (_msgColor != value)
                {
                    _msgColor = value;
                    OnPropertyChanged("MsgColor");
                }
            }
        }

        private bool _isMsgVisible;
        public bool IsMsgVisible
        {
            get => _isMsgVisible;
            set
            {
                if (_isMsgVisible != value)
                {
                    _isMsgVisible = value;
                    OnPropertyChanged("IsMsgVisible");
                }
            }
        }

        private bool _isIndicatorVisible;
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

        private string _msgText;
        public string MsgText
        {
            get => _msgText;
            set
            {
                if (_msgText != value)
                {
                    _msgText = value;
                    OnPropertyChanged("MsgText");
                }
            }
        }

        public ICommand SignInCommand { get; set; }
        public ICommand ForgotPasswordCommand { get; set; }


        private string _userName;
        public string UserName
        {
            get => _userName;
            set
            {
                if (_userName != value)
                {
                    _userName = value;
                    OnPropertyChanged("UserName");
                }
            }
        }

        private string _password;
        public string Password
        {
            get => _password;
            set
            {
                if (_password != value)
                {
                    _password = value;
                    OnPropertyChanged("Password");
                }
            }
        }
        #endregion
        /// <summary>
        /// Errors from modal navigation are logged and swallowed, because an async void handler has
        /// no caller to receive them.
        /// </summary>
        private async void OnForgotPasswordTapped(object obj)
        {
            try
            {
                await Xamarin.Forms.Application.Current.MainPage.Navigation.PushModalAsync(new ForgotPasswordPage());
            }
            catch (Exception ex)
            {
                DependencyService.Get<ILoggerException>().LogErrors("LoginPageViewModel", "OnForgotPasswordTapped",
                    ex.Message, ex, ex.StackTrace);
            }
        }

        private async void OnSignInClickedAsync(object obj)
        {
            try
            {
                // The connectivity check runs first, so a tap while offline shows only a toast and
                // leaves any earlier message and the indicator as they were.
                if (AppSettings.SyncSettings.DeviceNetwork.GetNetworkState() == NetworkState.NoConnection)
                {
                    DependencyService.Get<INotification>().Alert("Cannot sign in at this time", TSpan.TLong);
                    return;
                }

                // Clears a message left by a previous attempt so that an old error is not shown
                // during this one.
                MsgText = string.Empty;
                IsMsgVisible = false;

                if (Device.RuntimePlatform == "Android")
                {
                    DependencyService.Get<IKeyboardHelper>().HideKeyboard();
                }

                // Both fields are required and null or empty fails the check, but a value of only
                // spaces passes and is sent to the server.
                if (string.IsNullOrEmpty(UserName) || string.IsNullOrEmpty(Password))
                {
                    MsgColor = Color.FromHex("#FF2635");
                    MsgText = "Please enter an Email and Password";
                    IsMsgVisible = true;
                    return;
                }

                // The indicator is shown only once the input is valid. The finally block hides it
                // on every exit path, including the early returns above, where setting false does
                // nothing because the setter ignores unchanged values.
                IsIndicatorVisible = true;

                var userLogin = new Models.UserLogin
                {
                    Email = UserName,
                    Password = Password
                };

                var mobileLoginResponse = await Api.AccountService.MobileLoginAsync(userLogin);
                if (mobileLoginResponse.Success)
                {
                    // The same credentials are used again to fetch the account. Notification
                    // registration and the token upload then run whether or not that fetch
                    // succeeded.
                    var getAccountResponse = await Api.AccountService.GetLoggedInUserAsync(userLogin);
                    DependencyService.Get<ILoginInitialSetup>().RegisterNotification();
                    await DependencyService.Get<ILoginInitialSetup>().InsertNotificationTokenAsync();
                    if (getAccountResponse.Success)
                    {
                        // With the account fetched, the main menu opens after the sync finishes
                        // when AutoSync is on, and at once when it is off.
                        if (AppSettings.SyncSettings.AutoSync)
                        {
                            await Sync.SyncService.Instance.RunSynchronizeAsync(false);
                        }
                        DependencyService.Get<IMenuNavigation>().StartAct(ActivityList.Main);
                    }
                    else
                    {
                        // When the account fetch fails, the login itself has already succeeded, so
                        // the main menu opens at once without a sync.
                        DependencyService.Get<IMenuNavigation>().StartAct(ActivityList.Main);
                    }
                }
                else
                {
                    // Any unsuccessful login response, whatever its cause, is shown in red as bad
                    // credentials.
                    MsgColor = Color.FromHex("#FF2635");
                    MsgText = "Invalid email address or password";
                    IsMsgVisible = true;
                }
            }
            catch (Exception ex)
            {
                // Exceptions from any service call or from the sync end up here. The user sees no
                // message, only the indicator going away.
                DependencyService.Get<ILoggerException>().LogErrors("LoginPageViewModel", "OnSignInClickedAsync",
                    ex.Message, ex, ex.StackTrace);
            }
            finally
            {
                IsIndicatorVisible = false;
            }
        }
    }
}
