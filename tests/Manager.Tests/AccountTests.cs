/*
 * Tests of the Manager app's account flows: sign-in, password reminder, sign-out, push token
 * refresh and error logging. Each test starts the app through AppHost, drives it with Launcher
 * taps, typing and WaitIdle, and then checks four things. These are the page and messages shown,
 * Manager.db read directly through SQLite, the server's recorded state, and that Launcher.Errors
 * stays empty. Connectivity.AirplaneMode is switched on only around the one call that must find no
 * network.
 */
using System;
using System.IO;
using System.Linq;
using Android;
using CalveLix.Shared;
using CalveLix.Shared.Data;
using CalveLix.Shared.Encryption;
using CalveLix.Shared.Forms.Components.Accounts.Views;
using CalveLix.Shared.Forms.Interfaces;
using Manager.Views;
using Plugin.FirebasePushNotification;
using Xamarin.Essentials;
using Xamarin.Forms;
using Xunit;

namespace Manager.Tests
{
    public class AccountTests
    {
        /// <summary>
        /// This is the app's database under AppHost.DataDir, read directly to check what the app
        /// stored.
        /// </summary>
        static string Db => Path.Combine(AppHost.DataDir, "files", "Manager.db");
        /// <summary>
        /// A fresh connection per call, disposed at once, so no handle stays open on the app's
        /// database between steps.
        /// </summary>
        static T Scalar<T>(string sql, params object[] args) { using (var c = new SQLite.SQLiteConnection(Db)) return c.ExecuteScalar<T>(sql, args); }
        /// <summary>
        /// The text must be shown as a Label; when red is true, its TextColor, read through
        /// Launcher.Run, must be #FF2635.
        /// </summary>
        static void Shows(string text, bool red = true)
        {
            var label = Assert.IsType<Label>(Launcher.Find(text));
            if (red) Assert.Equal(Color.FromHex("#FF2635"), Launcher.Run(() => label.TextColor));
        }

        /// <summary>
        /// The test checks empty fields, a wrong password and sign-in without network, each leaving
        /// the user on LoginPage. It then checks a successful sign-in that stores the account, the
        /// encrypted password and the push token locally and on the server.
        /// </summary>
        [Fact]
        public void J2_SignIn_ChecksFieldsPasswordAndNetwork_ThenStoresAccountAndOpensMain()
        {
            AppHost.Start();
            AppHost.SignIn("", "");
            Shows("Please enter an Email and Password");
            AppHost.SignIn(AppHost.Email, "wrong");
            Shows("Invalid email address or password");

            Connectivity.AirplaneMode = true;
            AppHost.SignIn(AppHost.Email, AppHost.Password);
            Connectivity.AirplaneMode = false;
            Assert.Contains("Cannot sign in at this time", Launcher.Toasts);
            Assert.IsType<LoginPage>(Launcher.MainPage);

            // With AutoSync off the main page opens at once.
            AppSettings.SyncSettings.AutoSync = false;
            // The finally block restores AutoSync even if SignIn throws, since AppSettings is
            // shared with the tests that follow.
            try { AppHost.SignIn(AppHost.Email, AppHost.Password); }
            finally { AppSettings.SyncSettings.AutoSync = true; }
            Assert.IsType<MainMasterDetailPage>(Launcher.MainPage);
            Assert.Equal("Care Assistant", Scalar<string>("SELECT JobTitle FROM Account WHERE IsLocalAccount = 1"));
            // GetLocalUser loads the stored account into AppSettings.LocalUser, which the next
            // line reads.
            Launcher.Run(() => AccountData.GetLocalUser());
            Assert.Equal("01000 000001", AppSettings.LocalUser.Phone);
            // The stored password must differ from the typed one yet decrypt back to it with
            // AppSettings.SaltKey.
            var enc = Scalar<string>("SELECT PEncrypted FROM Account WHERE IsLocalAccount = 1");
            Assert.NotEqual(AppHost.Password, enc);
            Assert.Equal(AppHost.Password, new Decryptor().Decrypt(enc, AppSettings.SaltKey));
            // The current push token must be stored exactly once and reported to the server for
            // PersonID 1.
            var token = CrossFirebasePushNotification.Current.Token;
            Assert.Equal(1, Scalar<int>("SELECT COUNT(*) FROM App_NotificationToken WHERE Token = ?", token));
            Assert.Contains(AppHost.ServerState()["tokens"], t => (string)t["Token"] == token && (int)t["PersonID"] == 1);
            Assert.Empty(Launcher.Errors);
        }

        /// <summary>
        /// The test covers a blank address, a malformed one and no network, then one server refusal
        /// per address in the list. A reset for ben.carter then succeeds and returns to sign-in; a
        /// second request for the same address is refused.
        /// </summary>
        [Fact]
        public void J3_ForgotPassword_ValidatesEmail_GivesEachServerErrorItsMessage_AndSendsReset()
        {
            AppHost.Start();
            void Submit(string email) { Launcher.Type("Email Address", email); Launcher.Tap("SUBMIT"); Launcher.WaitIdle(); }
            void Open() { Launcher.Tap("Forgotten Password?"); AppHost.WaitPage<ForgotPasswordPage>(); }
            Open();
            Submit("");
            Shows("Please enter your email address");
            Submit("ben.carter@example");
            Shows("The email entered is not a valid email address");
            Connectivity.AirplaneMode = true;
            Submit("ben.carter@example.com");
            Connectivity.AirplaneMode = false;
            Assert.Contains("Cannot send password reminder at this time, please check internet connection", Launcher.Toasts);

            foreach (var (email, msg) in new[]
            {
                ("fay.sso@example.com", "Could not send password reminder, please try again"),
                ("nobody@example.travel", "Sorry but that Email address is not recognised"),
                ("carl.locked@example.com", "Password cannot be reset as the account is locked"),
                ("dina.retired@example.com", "Password cannot be reset as the account is retired"),
                ("evan.new@example.com", "Password cannot be reset as the account has not been activated"),
            })
            {
                Submit(email);
                Shows(msg);
            }

            Submit("ben.carter@example.com");
            Assert.Contains(AppHost.ServerState()["resets"], r => (string)r["Email"] == "ben.carter@example.com");
            Launcher.Tap("CLICK HERE TO SIGN IN");
            Launcher.WaitIdle();
            Assert.IsType<LoginPage>(Launcher.CurrentPage);

            Open();
            // Repeating the request for an address just sent a reset gives the generic failure
            // message.
            Submit("ben.carter@example.com");
            Shows("Could not send password reminder, please try again");
            Launcher.Tap("Back to Sign In");
            Launcher.WaitIdle();
            Assert.IsType<LoginPage>(Launcher.CurrentPage);
            Assert.Empty(Launcher.Errors);
        }

        [Fact]
        public void J14_SignOut_FromMenu_LogsOffAndResetsStorage()
        {
            // The logoff count is read before signing out, so the check below needs exactly one
            // new logoff.
            AppHost.Start(signIn: true);
            var logoffs = AppHost.ServerState()["logoffs"].Count();
            Launcher.Tap("Sign Out");
            Launcher.WaitIdle();
            Assert.Equal(logoffs + 1, AppHost.ServerState()["logoffs"].Count());
            Assert.Contains("You have now signed out", Launcher.Toasts);
            Assert.IsType<LoginPage>(Launcher.MainPage);
            Assert.Null(AppSettings.LocalUser);
            Assert.Equal(0, Scalar<int>("SELECT COUNT(*) FROM Account"));
            // Sign-out must leave Manager.db byte for byte equal to the database shipped in the
            // Android assets.
            Assert.Equal(File.ReadAllBytes(Path.Combine(AppHost.Root, "002_ManagerDroid/src/Assets/Manager.db")), File.ReadAllBytes(Db));

            // Signing in again on the reset database must work and recreate exactly one local
            // account.
            AppHost.SignIn(AppHost.Email, AppHost.Password);
            Assert.IsType<MainMasterDetailPage>(Launcher.MainPage);
            Assert.Equal(1, Scalar<int>("SELECT COUNT(*) FROM Account WHERE IsLocalAccount = 1"));
            Assert.Empty(Launcher.Errors);
        }

        [Fact]
        public void J16_TokenRefresh_StoresTokenAndSendsItWithDeviceFields()
        {
            AppHost.Start(signIn: true);
            var first = CrossFirebasePushNotification.Current.Token;
            // The stub makes a new token and raises OnTokenRefresh; WaitIdle lets the app finish
            // handling it before the database and server are read.
            Launcher.Run(() => CrossFirebasePushNotification.Current.RegisterForPushNotifications());
            Launcher.WaitIdle();
            var token = CrossFirebasePushNotification.Current.Token;
            Assert.NotEqual(first, token);
            Assert.Equal(1, Scalar<int>("SELECT COUNT(*) FROM App_NotificationToken WHERE Token = ?", token));
            var sent = AppHost.ServerState()["tokens"].Single(t => (string)t["Token"] == token);
            Assert.Equal(1, (int)sent["PersonID"]);
            // The device fields must match what DeviceInfo reports, and DeviceVersion must not be
            // empty.
            Assert.Equal(DeviceInfo.Platform.ToString(), (string)sent["DeviceOs"]);
            Assert.Equal(DeviceInfo.Name, (string)sent["DeviceName"]);
            Assert.False(string.IsNullOrEmpty((string)sent["DeviceVersion"]));
        }

        [Fact]
        public void J17_ErrorThroughLoggerException_ReachesTheDaysLogFile()
        {
            AppHost.Start();
            // A new GUID makes the message unique, so a match cannot come from an earlier entry in
            // the same log file.
            var message = "J17 " + Guid.NewGuid();
            Launcher.Run(() => DependencyService.Get<ILoggerException>().LogErrors("AccountTests", "J17", message, new InvalidOperationException("broken"), "at J17"));
            var text = File.ReadAllText(AppHost.LogFile);
            Assert.Contains("Log Level: Error", text);
            // The log line must hold the given message followed by the exception's own message,
            // and the stack trace text as passed in.
            Assert.Contains(message + " broken", text);
            Assert.Contains("Stack Trace: at J17", text);
        }
    }
}
