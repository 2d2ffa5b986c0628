/*
 * Checks which page the app opens depending on whether a user is stored. It expects the login page
 * first, then the notification page inside the master-detail page after sign-in. The same main
 * page must open when a separate launcher process starts on a copy of the signed-in database.
 */
using System.IO;
using System.Linq;
using Android;
using CalveLix.Shared.Forms.Components.Accounts.Views;
using Manager.Views;
using Xamarin.Forms;
using Xunit;

namespace Manager.Tests
{
    public class StartTests
    {
        [Fact]
        public void J1_NoStoredUserShowsLogin_StoredUserShowsNotificationsAndSyncs()
        {
            AppHost.Start();
            Assert.IsType<LoginPage>(Launcher.MainPage);

            AppHost.SignIn(AppHost.Email, AppHost.Password);
            var main = Assert.IsType<MainMasterDetailPage>(Launcher.MainPage);
            Assert.IsType<NotificationPage>(((NavigationPage)Launcher.Run(() => main.Detail)).RootPage);

            // A new process on the same storage: the stored user opens the main page, and sync fills the notifications.
            var data = Path.Combine(AppHost.DataDir, "relaunch");
            Directory.CreateDirectory(Path.Combine(data, "files"));
            var db = Path.Combine(data, "files", "Manager.db");
            File.Copy(Path.Combine(AppHost.DataDir, "files", "Manager.db"), db, true);
            // Emptying Notifications and LastSyncDate means only a fresh full sync can make
            // Stored() greater than zero.
            using (var c = new SQLite.SQLiteConnection(db)) { c.Execute("DELETE FROM Notifications"); c.Execute("UPDATE SyncSettings SET LastSyncDate = NULL"); }
            int Stored() { using (var c = new SQLite.SQLiteConnection(db)) return c.ExecuteScalar<int>("SELECT COUNT(*) FROM Notifications"); }
            // RunLauncher returns once the page line is printed and a row is stored, or after 30
            // seconds. The printed output is joined into the last assertion's message so a timeout
            // can be traced.
            var output = AppHost.RunLauncher(data, o => o.Contains("page: NotificationPage") && Stored() > 0);
            Assert.Contains("page: MainMasterDetailPage", output);
            Assert.DoesNotContain("page: LoginPage", output);
            Assert.True(Stored() > 0, string.Join("\n", output));
        }
    }
}
