/*
 * Drives the app's notification features end to end against the test server. It covers sync after
 * sign-in and on a timer, the list's order and clean-up, the detail popup, opening each
 * notification type from the list or from a push, and saving a report file. Tests sign in through
 * AppHost, read the view models behind the pages, and query the app's SQLite file directly through
 * Sql to see what was stored. Some steps copy that database into a second folder and run the
 * launcher there as its own process, so the two apps never share a store.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Threading;
using Android;
using CalveLix.Shared;
using CalveLix.Shared.Forms.Components.Alerts;
using CalveLix.Shared.Forms.Components.Alerts.Views;
using CalveLix.Shared.Forms.Components.WebView;
using Manager.Droid;
using Manager.Droid.DependancyClasses;
using Manager.ViewModels;
using Manager.Views;
using Manager.Views.Popups;
using Newtonsoft.Json.Linq;
using SQLite;
using Xamarin.Forms;
using Xunit;

namespace Manager.Tests
{
    public class NotificationTests
    {
        /// <summary>
        /// Id lacks its last digit, and tests append one to form each seeded notification id, such
        /// as Id + "4" or Id + "8".
        /// </summary>
        const string Id = "6f1c0000-0000-4000-8000-00000000000";
        /// <summary>
        /// With no dir, Db points at the in-process app's folder. Another dir targets a copy used
        /// by a child launcher.
        /// </summary>
        static string Db(string dir = null) => Path.Combine(dir ?? AppHost.DataDir, "files", "Manager.db");
        /// <summary>
        /// Each call opens and closes its own connection and returns the first column of the first
        /// row. Tests also pass DELETE and UPDATE through it and ignore the result.
        /// </summary>
        static T Sql<T>(string sql, string dir = null, params object[] args) { using (var c = new SQLiteConnection(Db(dir))) return c.ExecuteScalar<T>(sql, args); }

        static NotificationPageViewModel SignedIn()
        {
            AppHost.Start(signIn: true);
            // The notification page is the landing page after sign-in, and its view model is
            // handed back.
            return (NotificationPageViewModel)AppHost.WaitPage<NotificationPage>().BindingContext;
        }

        static NotificationAlertPopupViewModel Popup(string title)
        {
            // Checking the title makes a test fail at once if a different popup opened.
            var vm = (NotificationAlertPopupViewModel)AppHost.WaitPage<NotificationAlertPopup>().BindingContext;
            Assert.Equal(title, vm.Title);
            return vm;
        }

        static void Alerted(string message)
        {
            // The message is read from the static Alert, then OK dismisses the popup so the next
            // step starts from the page beneath.
            AppHost.WaitPage<AlertPopup>();
            Assert.Equal(message, Alert.Message);
            Launcher.Tap("OK");
            Launcher.WaitIdle();
        }

        [Fact]
        public void J15_SyncAfterSignInAtStartUpAndOnTimer_StoresNotificationsAndLastSyncDate()
        {
            // IsAlertShowed is cleared before signing in, and the toast asserted below is expected
            // under that setting.
            AppSettings.IsAlertShowed = false;
            Assert.Equal(6, SignedIn().NotificationList.Count);
            Assert.Contains("Mandatory training must be completed by the end of the month", Launcher.Toasts);
            Assert.Equal(6, Sql<int>("SELECT COUNT(*) FROM Notifications"));
            Assert.NotNull(Sql<string>("SELECT LastSyncDate FROM SyncSettings"));

            // Restart with the stored user and nothing stored: the start-up sync fills the store and the list reloads when it ends.
            Sql<int>("DELETE FROM Notifications");
            Sql<int>("UPDATE SyncSettings SET LastSyncDate = NULL");
            // ClearDownAsync resets the app's stored state. The copied bytes are written back so
            // the next start finds the signed-in user with an empty table.
            var stored = File.ReadAllBytes(Db());
            Initialization.Instance.ClearDownAsync().Wait();
            File.WriteAllBytes(Db(), stored);
            // No sign-in follows, so reaching NotificationPage depends on the restored user.
            Launcher.Start(typeof(MainActivity).Assembly);
            var page = AppHost.WaitPage<NotificationPage>();
            // WaitFor is needed because the list only reaches six once the start-up sync ends and
            // the page reloads.
            Assert.True(Launcher.WaitFor(() => ((NotificationPageViewModel)page.BindingContext).NotificationList?.Count == 6));

            // The timer syncs again a minute later, asking only for what is newer than the saved LastSyncDate.
            var data = Path.Combine(AppHost.DataDir, "timer");
            Directory.CreateDirectory(Path.Combine(data, "files"));
            File.Copy(Db(), Db(data), true);
            // A one-minute frequency makes the child's timer fire within the wait below. The table
            // is emptied so any row that sync adds would show.
            Sql<int>("UPDATE SyncSettings SET SyncFrequencyMins = 1", data);
            Sql<int>("DELETE FROM Notifications", data);
            string first = Sql<string>("SELECT LastSyncDate FROM SyncSettings", data), second = null;
            // The until callback does all the waiting itself. It spins up to 90 seconds until
            // LastSyncDate is more than 55 seconds past the first value, then returns true so
            // RunLauncher kills the child.
            AppHost.RunLauncher(data, o =>
            {
                SpinWait.SpinUntil(() => DateTime.Parse(second = Sql<string>("SELECT LastSyncDate FROM SyncSettings", data)) > DateTime.Parse(first).AddSeconds(55), 90000);
                return true;
            });
            Assert.True(DateTime.Parse(second) > DateTime.Parse(first).AddSeconds(55), first + " " + second);
            // Zero rows after the timer's sync confirms that request was bounded by the saved
            // date, since an unbounded one would have stored the six again.
            Assert.Equal(0, Sql<int>("SELECT COUNT(*) FROM Notifications", data));
        }

        [Fact]
        public void J5_ListNewestFirst_ExpiredDropped_CompletedCoursesCleared_EmptyMessage()
        {
            var vm = SignedIn();
            // Titles must come in exactly this order, and the row for Id + "7" must never be
            // stored.
            Assert.Equal(new[] { "New course assigned", "Qualification due", "Certificate ready", "Incident alert", "Policy update", "Monthly newsletter" }, vm.NotificationList.Select(n => n.Title));
            Assert.Equal(0, Sql<int>("SELECT COUNT(*) FROM Notifications WHERE NotificationId = ?", null, Id + "7"));

            // Passed/failed course runs: the one the e-learning server reports complete (103) is cleared, the other (101) stays.
            using (var c = new SQLiteConnection(Db()))
            {
                c.Execute("DELETE FROM Notifications");
                // Each course gets an in-progress Training row and an authorization with a fresh
                // token, so each starts with two rows.
                foreach (var (course, status) in new[] { (103, 2), (101, 3) })
                {
                    c.Execute("INSERT INTO Training (CourseId, Result) VALUES (?, 'In Progress')", course);
                    c.Execute("INSERT INTO CourseAuthorization (AuthorizationToken, CourseId, CreatedDatetime, UserCourseStatusId) VALUES (?, ?, ?, ?)", Guid.NewGuid().ToString(), course, DateTime.Now.Ticks, status);
                }
            }
            // Tapping Notification again reloads the page and runs the clean-up. With the table
            // emptied, the empty message shows.
            Launcher.Tap("Notification");
            Launcher.WaitIdle();
            Assert.NotNull(Launcher.Find("No information to display."));
            // Both rows for 103 are gone, while 101 keeps its two.
            Assert.Equal(0, Sql<int>("SELECT COUNT(*) FROM CourseAuthorization WHERE CourseId = 103") + Sql<int>("SELECT COUNT(*) FROM Training WHERE CourseId = 103"));
            Assert.Equal(2, Sql<int>("SELECT COUNT(*) FROM CourseAuthorization WHERE CourseId = 101") + Sql<int>("SELECT COUNT(*) FROM Training WHERE CourseId = 101"));
        }

        [Fact]
        public void J6_EyeIconShowsTitleDescriptionAndAdditionalDescription()
        {
            SignedIn();
            var row = (Grid)Launcher.Find("New course assigned").Parent;
            // The eye icon is the first Image in the first inner Grid of the row holding the
            // title. It is found on the UI thread through Launcher.Run.
            Launcher.Tap(Launcher.Run(() => row.Children.OfType<Grid>().First().Children.OfType<Image>().First()));
            var vm = Popup("Notification Detail");
            // Each value starts with a tab and a space. The additional description is split by
            // Environment.NewLine.
            Assert.Equal(new Dictionary<string, string> { ["Title"] = "\t New course assigned", ["Description"] = "\t Please complete Fire Safety Awareness",
                ["Additional Description"] = "\t Hello Anna Hughes," + Environment.NewLine + "this course is due by 31/12/2026." }, vm.AlertDetails);
            Assert.True(vm.IsDescriptionVisible && !vm.IsAlertVisible);
            // The hardware back closes the popup, and nothing may stay on the popup stack.
            Launcher.Back();
            Launcher.WaitIdle();
            Assert.Empty(Launcher.PopupStack);
        }

        [Fact]
        public void J7_OpenEachTypeFromTheList()
        {
            SignedIn();
            void Open(string title) { Launcher.Tap(title); Launcher.WaitIdle(); }
            // Leave quits a web page through the three-dot menu's Exit and YES, then waits for the
            // list again.
            void Leave() { Launcher.Tap("threeDotIcon.png"); Launcher.Tap("Exit"); Launcher.Tap("YES"); AppHost.WaitPage<NotificationPage>(); Launcher.WaitIdle(); }

            Open("New course assigned");
            AppHost.WaitPage<WebViewPage>();
            // The course URL must carry the email percent-encoded and isFromMobile=true.
            Assert.Equal(AppHost.Url + "Account/TakeCourseByUserID/?courseID=101&userEmail=anna.hughes%40example.com&isFromMobile=true", Launcher.WebView.Url);
            Leave();

            Open("Qualification due");
            // Values are compared in their stored order, joined by "|".
            Assert.Equal("Food Hygiene Level 2|30/11/2026|3 Years|Health and Safety|Yes|Due", string.Join("|", Popup("Qualification Details").AlertDetails.Values));
            Launcher.Tap("Ok");

            Open("Incident alert");
            Assert.Equal(new Dictionary<string, string> { ["Site"] = "North Wing", ["Severity"] = "High", ["RaisedBy"] = "Shift Lead" }, Popup("Alert Details").AlertDetails);
            Launcher.Tap("Ok");

            Open("Policy update");
            AppHost.WaitPage<WebViewPage>();
            Assert.Equal(AppHost.Url + "pages/policy-update", Launcher.WebView.Url);
            Leave();

            Open("Monthly newsletter");
            AppHost.WaitPage<WebViewPage>();
            var html = Launcher.WebView.Html;
            // The newsletter HTML must contain the logo from the server's img path, the heading,
            // and a body with its user, site, score and course count filled in. The ref must end
            // in Id + "6".
            Assert.Contains($"<img src='{AppHost.Url}img/largelogo.png' /><h1>Monthly Newsletter</h1>", html);
            Assert.Contains($"<p>Dear Anna Hughes, North Wing scored 92% this month with 14 courses completed.</p><p>Ref {Id}6</p>", html);
            Leave();

            // Once course 101 is recorded as Completed, the same notification shows an alert
            // instead of the course.
            Sql<int>("INSERT INTO Training (CourseId, Result) VALUES (101, 'Completed')");
            Open("New course assigned");
            Alerted("Already you completed selected course.");
            Assert.Empty(Launcher.Errors);
        }

        [Fact]
        public void J8_PushOpensLikeTheList_FetchesUnstored_IgnoresProfile()
        {
            SignedIn();
            // Push restarts the launcher with extras that the app reads as a push payload.
            void Push(Dictionary<string, string> extras) { Launcher.Start(typeof(MainActivity).Assembly, extras); Launcher.WaitIdle(); }

            // The row is deleted first, so the push must fetch the notification from the server,
            // and the row is stored again afterwards.
            Sql<int>("DELETE FROM Notifications WHERE NotificationId = ?", null, Id + "4");
            Push(new Dictionary<string, string> { ["NotificationTypeId"] = "4", ["NotificationId"] = Id + "4" });
            Assert.Equal("North Wing", Popup("Alert Details").AlertDetails["Site"]);
            Assert.Equal(1, Sql<int>("SELECT COUNT(*) FROM Notifications WHERE NotificationId = ?", null, Id + "4"));
            Assert.Equal(1, Launcher.PopupStack.Count);
            Launcher.Tap("Ok");

            // A payload carrying profile stays on NotificationPage, even though it names a page
            // URL.
            Push(new Dictionary<string, string> { ["NotificationTypeId"] = "5", ["NotificationId"] = Id + "5", ["HTML_URL"] = "[URL_Manager]pages/policy-update", ["profile"] = "1" });
            AppHost.WaitPage<NotificationPage>();

            // For course 105 the app shows a permission alert and stores nothing for Id + "8".
            Push(new Dictionary<string, string> { ["NotificationTypeId"] = "1", ["NotificationId"] = Id + "8", ["CourseId"] = "105" });
            Alerted("You do not have the permission to get this notification");
            Assert.Equal(0, Sql<int>("SELECT COUNT(*) FROM Notifications WHERE NotificationId = ?", null, Id + "8"));
            Assert.Empty(Launcher.Errors);
        }

        [Fact]
        public void J12_ReportNotificationSavesTheServersFile()
        {
            SignedIn();
            Launcher.Tap("Certificate ready");
            Launcher.WaitIdle();
            // Tapping the report notification saves the server's file under external/Download,
            // named by course title, and toasts that path.
            var file = Path.Combine(AppHost.DataDir, "external", "Download", "Infection Control.pdf");
            var seed = JObject.Parse(File.ReadAllText(Path.Combine(AppHost.Root, "stubs/ManagerServer/seed.json")));
            // The expected bytes are the base64 value from the server's seed file.
            Assert.Equal(Convert.FromBase64String((string)seed["Files"]["certificate-103.pdf"]), File.ReadAllBytes(file));
            Assert.Contains("Opening " + file, Launcher.Toasts);
        }
    }
}
