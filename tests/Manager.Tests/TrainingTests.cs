/*
 * Covers the My Training area: the flyout's pages, the course list fetched from the server and
 * then searched, filtered and sorted, the details page, and taking a course in the web view.
 * Helpers tap entries by text and read the list back as comma-separated course ids, or the no-data
 * text, so each step compares one string. Course pages are driven by reading a button's
 * data-message out of the page HTML and invoking jsBridge with it. Tests that stop the server or
 * change what it records restart it in finally, so later tests get its seed state anew.
 */
using System;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Net;
using System.Net.Http;
using System.Text.RegularExpressions;
using Android;
using CalveLix.Shared.Data;
using CalveLix.Shared.Forms.Components.Accounts.Views;
using CalveLix.Shared.Forms.Components.Alerts.Views;
using CalveLix.Shared.Forms.Components.WebView;
using CalveLix.Shared.Models.Manager;
using CalveLix.Shared.Models.Manager.JavaScript;
using Manager.ViewModels;
using Manager.Views;
using Xamarin.Forms;
using Xunit;

namespace Manager.Tests
{
    public class TrainingTests
    {
        static string Db => Path.Combine(AppHost.DataDir, "files", "Manager.db");
        /// <summary>
        /// Each call opens its own connection to the in-process app's database and returns the
        /// first column of the first row.
        /// </summary>
        static T Sql<T>(string sql) { using (var c = new SQLite.SQLiteConnection(Db)) return c.ExecuteScalar<T>(sql); }

        /// <summary>
        /// The entry is found by its text, and the call returns only when the top page is of type
        /// T.
        /// </summary>
        static T Open<T>(string key) where T : Page
        {
            Launcher.Tap(key);
            Launcher.WaitIdle();
            return AppHost.WaitPage<T>();
        }

        static string Rows()
        {
            // The view model is read on the UI thread. Rows gives ids in display order when data
            // is visible, e.g. "103,101,102,104", and otherwise the NoData text, e.g. "No record
            // found.".
            var vm = (TrainingPageViewModel)Launcher.Run(() => Launcher.CurrentPage.BindingContext);
            return Launcher.Run(() => vm.IsDataVisible ? string.Join(",", vm.TrainingList.Select(t => t.CourseId)) : vm.NoData);
        }

        /// <summary>
        /// Keys are tapped in order with an idle wait after each, so a menu can open before its
        /// item is tapped.
        /// </summary>
        static string Tap(params string[] keys)
        {
            foreach (var k in keys) { Launcher.Tap(k); Launcher.WaitIdle(); }
            return Rows();
        }

        // The course page's data-message of the named button, handed to the bridge as the page's script does.
        static string Message(string button) =>
            WebUtility.HtmlDecode(Regex.Match(Launcher.WebView.Html, "data-message=\"([^\"]*)\"[^>]*>" + Regex.Escape(button) + "<").Groups[1].Value);

        /// <summary>
        /// The message is the HTML-decoded data-message of the element whose text is exactly the
        /// button label.
        /// </summary>
        static void Press(string button) => Send(Message(button));

        static void Send(string message)
        {
            // The raw JSON goes to the bridge's invokeAction method, followed by a wait until the
            // app is idle.
            Launcher.WebView.InvokeJavascriptInterface("jsBridge", "invokeAction", message);
            Launcher.WaitIdle();
        }

        /// <summary>
        /// This must equal the URL the app loads character for character, including
        /// Uri.EscapeDataString of the email, for WaitCourse to match.
        /// </summary>
        static string CourseUrl(int id) => AppHost.Url + $"Account/TakeCourseByUserID/?courseID={id}&userEmail={Uri.EscapeDataString(AppHost.Email)}&isFromMobile=true";

        static void WaitCourse(int id)
        {
            AppHost.WaitPage<WebViewPage>();
            // Both the URL and a "Finish (pass)" button must be present, so later Message calls
            // find their buttons.
            Assert.True(Launcher.WaitFor(() => Launcher.WebView?.Url == CourseUrl(id) && Launcher.WebView.Html.Contains("Finish (pass)")));
        }

        [Fact]
        public void J4_J13_FlyoutEntriesOpenTheirPagesInTheDetail_SettingsOpens()
        {
            AppHost.Start(signIn: true);
            Open<TrainingPage>("My Training");
            Open<NotificationPage>("Notification");
            Open<TrainingPage>("My Training");
            // Settings opens a placeholder page that shows "Page under construction.".
            Open<SettingPage>("Settings");
            Assert.NotNull(Launcher.Find("Page under construction."));
            Open<TrainingPage>("My Training");
            // Sign Out must end on LoginPage as the main page.
            Launcher.Tap("Sign Out");
            Assert.True(Launcher.WaitFor(() => Launcher.MainPage is LoginPage));
            Assert.Empty(Launcher.Errors);
        }

        [Fact]
        public void J9_ListIsFetchedStoredSearchedFilteredAndSorted()
        {
            var culture = CultureInfo.DefaultThreadCurrentCulture;
            // The inner test changes the process-wide default culture. Restoring it in finally
            // keeps later tests off that culture even when this one fails.
            try { ListIsFetchedStoredSearchedFilteredAndSorted(); } finally { CultureInfo.DefaultThreadCurrentCulture = culture; }
        }

        static void ListIsFetchedStoredSearchedFilteredAndSorted()
        {
            AppHost.Start(signIn: true);
            // On a device whose calendar is not the Gregorian one the server's dates are written in.
            CultureInfo.DefaultThreadCurrentCulture = new CultureInfo("ar-SA");
            Open<TrainingPage>("My Training");
            Assert.Equal("103,101,102,104", Rows());
            // All four fetched courses are stored in the Training table.
            Assert.Equal(4, Sql<int>("SELECT COUNT(*) FROM Training WHERE CourseId IN (101, 102, 103, 104)"));

            // Five sorts, each tapped twice (again reverses).
            foreach (var (menu, up, down) in new[] {
                ("Course Title", "104,101,103,102", "102,103,101,104"), ("Course Type", "102,101,103,104", "101,103,104,102"),
                ("Due Date", "104,102,101,103", "103,101,102,104"), ("Completion Date", "101,102,104,103", "103,101,102,104"),
                ("Status", "103,102,101,104", "101,104,102,103") })
            {
                // The three-dot menu is opened anew before each sort choice.
                Assert.Equal(up, Tap("threeDotIcon.png", menu));
                Assert.Equal(down, Tap("threeDotIcon.png", menu));
            }

            // Search by title, due date and status keeps the last sort (Status, descending).
            Launcher.Type("Search", "Manual"); Launcher.WaitIdle();
            // Each search string narrows the list under the kept sort: a title gives 102, a
            // due-date fragment gives 101 and 102, and a status word gives 103.
            Assert.Equal("102", Rows());
            Launcher.Type("Search", "/2026"); Launcher.WaitIdle();
            Assert.Equal("101,102", Rows());
            Launcher.Type("Search", "complete"); Launcher.WaitIdle();
            Assert.Equal("103", Rows());
            // Clearing the search brings all four rows back before the filters are tried.
            Launcher.Type("Search", ""); Launcher.WaitIdle();

            // The three status filters.
            Assert.Equal("102,103", Tap("FILTER", "Not Started"));
            Assert.Equal("103", Tap("In Progress"));
            Assert.Equal("No record found.", Tap("Completed"));
            Assert.Equal("101,104,102,103", Tap("Not Started", "In Progress", "Completed"));
            Assert.Empty(Launcher.Errors);
        }

        [Fact]
        public void J9_ServerDownAndNothingStored_ListSaysSo()
        {
            AppHost.Start(signIn: true);
            // Stopping the server after sign-in makes the list fetch fail while Training is still
            // empty. Finally restarts the server for later tests.
            AppHost.StopServer();
            try
            {
                Open<TrainingPage>("My Training");
                Assert.Equal("No information to display.", Rows());
            }
            finally { AppHost.StartServer(); }
        }

        [Fact]
        public void J10_DetailsShowSevenRowsAndTheRightButton()
        {
            AppHost.Start(signIn: true);
            Open<TrainingPage>("My Training");
            // A null button means the course's details show neither Take Course nor Continue.
            foreach (var (title, button) in new[] { ("Fire Safety Awareness", "Take Course"), ("Manual Handling", "Continue"), ("Infection Control", null) })
            {
                var page = Open<TrainingDetailsPage>(title);
                var vm = (TrainingDetailsPageViewModel)page.BindingContext;
                Assert.Equal(new[] { "Course Title", "Assigned By", "Renewal Period", "Course Type", "Due Date", "Completion Date", "Status" }, vm.TrainingDetails.Keys);
                Assert.Equal(title, vm.TrainingDetails["Course Title"]);
                // When both lookups find nothing, the cast yields null and ?. passes null to the
                // comparison.
                Assert.Equal(button, ((Button)(Launcher.Find("Take Course") ?? Launcher.Find("Continue")))?.Text);
                Launcher.Back();
                AppHost.WaitPage<TrainingPage>();
                Launcher.WaitIdle();
            }
        }

        [Fact]
        public void J11_TakeACourse()
        {
            // Restarting in finally gives later tests a server without this test's tokens and
            // traces.
            try { TakeCourse(); } finally { AppHost.StartServer(); }
        }

        static void TakeCourse()
        {
            AppHost.Start(signIn: true);
            Open<TrainingPage>("My Training");
            Open<TrainingDetailsPage>("Fire Safety Awareness");
            Launcher.Tap("Take Course");
            // Tapping Take Course marks the course In Progress before its page has loaded.
            Assert.Equal("In Progress", Sql<string>("SELECT Result FROM Training WHERE CourseId = 101"));
            WaitCourse(101);

            Press("Save progress");
            // Save progress adds one log row and sets the course's authorization status to 1.
            Assert.Equal(1, Sql<int>("SELECT COUNT(*) FROM CourseUserLog"));
            Assert.Equal(1, Sql<int>("SELECT UserCourseStatusId FROM CourseAuthorization WHERE CourseId = 101"));

            // The alert's OK leaves the page.
            Press("Help");
            AppHost.WaitPage<AlertPopup>();
            Assert.NotNull(Launcher.Find("Answer every question, then press Finish."));
            Launcher.Tap("OK");
            AppHost.WaitPage<TrainingDetailsPage>();
            Launcher.WaitIdle();

            // After leaving once, the details page offers Continue instead of Take Course.
            Launcher.Tap("Continue");
            WaitCourse(101);
            // A completion whose result can't be read is logged; one the server refuses (an unknown token) fails three times and says so.
            var pass = Newtonsoft.Json.Linq.JObject.Parse(Message("Finish (pass)"));
            // The trace is swapped for JSON whose suspend_data is cut off, so the result can't be
            // read and the app logs DataFromJavascript.
            pass["Data"]["Trace"] = "{\"cmi.suspend_data\":\"{\\\"_isComplete\\\":true\"}";
            Send(pass.ToString());
            Assert.True(Launcher.WaitFor(() => File.ReadAllText(AppHost.LogFile).Contains("DataFromJavascript")));
            pass = Newtonsoft.Json.Linq.JObject.Parse(Message("Finish (pass)"));
            // A fresh GUID stands in for the token, so the server rejects it.
            pass["Data"]["Authorization"] = Guid.NewGuid();
            Send(pass.ToString());
            // WaitFor is used because the toast only comes after the upload attempts end.
            Assert.True(Launcher.WaitFor(() => Launcher.Toasts.Contains("Error while uploading data, Kindly close and open the training page")));
            // The next completion is still sent.
            Press("Finish (pass)");
            // The server must hold exactly one trace, for course 101 and passed, and the local
            // authorization status must reach 2.
            Assert.True(Launcher.WaitFor(() => AppHost.ServerState()["traces"].Any()));
            Assert.Equal("Completed", Sql<string>("SELECT Result FROM Training WHERE CourseId = 101"));
            var traces = AppHost.ServerState()["traces"];
            Assert.Equal(101, (int)traces.Single()["CourseId"]);
            Assert.True((bool)traces[0]["Passed"]);
            Assert.Equal(2, Sql<int>("SELECT MAX(UserCourseStatusId) FROM CourseAuthorization WHERE CourseId = 101"));

            // A report request (a course page that has a certificate) saves the file.
            Assert.True(Launcher.WaitFor(() => Sql<int>("SELECT COUNT(*) FROM Notifications WHERE NotificationId = '6f1c0000-0000-4000-8000-000000000003'") == 1));
            Launcher.Run(() => Launcher.WebView.LoadUrl(CourseUrl(103)));
            Assert.True(Launcher.WaitFor(() => Launcher.WebView.Html.Contains("Certificate")));
            Press("Certificate");
            Assert.True(Launcher.WaitFor(() => File.Exists(Path.Combine(AppHost.DataDir, "external", "Download", "Infection Control.pdf"))));

            // Back goes back in the web view, then asks; NO stays, the Exit menu's YES leaves.
            Launcher.Back();
            // The first Back moves back inside the web view to course 101 and opens no popup.
            Assert.True(Launcher.WaitFor(() => Launcher.WebView.Url == CourseUrl(101)));
            Launcher.WaitIdle();
            Assert.Empty(Launcher.PopupStack);
            // A second Back, with no web history left, asks whether to leave the page.
            Launcher.Back();
            Launcher.WaitIdle();
            Assert.NotNull(Launcher.Find("Do you want to leave the Page?"));
            Launcher.Tap("NO");
            Launcher.WaitIdle();
            AppHost.WaitPage<WebViewPage>();
            Launcher.Tap("threeDotIcon.png");
            Launcher.Tap("Exit");
            Launcher.WaitIdle();
            Launcher.Tap("YES");
            Launcher.WaitIdle();
            AppHost.WaitPage<TrainingDetailsPage>();
            // After the completion, the details page offers no Continue button.
            Assert.Null(Launcher.Find("Continue"));
            Assert.Empty(Launcher.Errors);
        }

        [Fact]
        public void Completion_UnsentPassIsResentOnLoadThenClearedOnceTheServerConfirms()
        {
            try
            {
                AppHost.Start(signIn: true);
                // A pass stored while the upload failed: the course page's trace with its token.
                var html = new HttpClient().GetStringAsync(CourseUrl(101)).Result;
                var json = WebUtility.HtmlDecode(Regex.Match(html, "data-message=\"([^\"]*)\"[^>]*>Finish \\(pass\\)<").Groups[1].Value);
                var trace = Newtonsoft.Json.JsonConvert.DeserializeObject<JavascriptDataModelBase<ScormTrace>>(json).Data;
                TrainingData.InsertOrReplaceCourseAuthorization(new CourseAuthorization { AuthorizationToken = trace.Authorization, CourseId = 101, UserCourseStatusId = UserCourseStatus.Passed, CreatedDatetime = DateTime.Now });
                TrainingData.InsertCourseUserLog(new CourseUserLog { AuthorizationToken = trace.Authorization, Tag = trace.Trace, CreatedDatetime = DateTime.Now });

                Open<TrainingPage>("My Training");
                // The first open of My Training resends the stored trace, and the server records
                // it.
                Assert.Equal(101, (int)AppHost.ServerState()["traces"].Single()["CourseId"]);
                Open<TrainingPage>("My Training");
                // On the second open, after the server confirms, course 101 leaves the list and
                // both local tables are emptied.
                Assert.Equal("103,102,104", Rows());
                Assert.Equal(0, Sql<int>("SELECT COUNT(*) FROM CourseAuthorization") + Sql<int>("SELECT COUNT(*) FROM CourseUserLog"));
                Open<TrainingPage>("My Training");
                Assert.Equal("Completed", Sql<string>("SELECT Result FROM Training WHERE CourseId = 101"));
                // On the third open, Result is Completed and the server still holds a single
                // trace, so the pass was not sent again.
                Assert.Single(AppHost.ServerState()["traces"]);
            }
            finally { AppHost.StartServer(); }
        }
    }
}
