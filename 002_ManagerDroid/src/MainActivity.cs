/*
 * The start: sets up Forms and the platform services, prepares settings, storage and sync, hands a
 * push notification's intent to the push service and loads the app.
 */
using Android.App;
using Android.OS;
using CalveLix.Data;
using CalveLix.Shared;
using CalveLix.Shared.Api;
using CalveLix.Shared.Environment;
using CalveLix.Shared.Forms.Interfaces;
using CalveLix.Shared.Logging;
using CalveLix.Shared.Models;
using CalveLix.Shared.Sync;
using Manager.CommonClass;
using Manager.Droid.DependancyClasses;
using Plugin.FirebasePushNotification;
using Xamarin.Forms;
using Xamarin.Forms.Platform.Android;

namespace Manager.Droid
{
    /// <summary>
    /// MainLauncher makes this the activity the launcher starts.
    /// </summary>
    [Activity(Label = "Manager", MainLauncher = true)]
    public class MainActivity : FormsAppCompatActivity
    {
        protected override void OnCreate(Bundle savedInstanceState)
        {
            // Forms.Init comes before anything below uses Forms.Context or DependencyService.
            base.OnCreate(savedInstanceState);
            Forms.Init(this, savedInstanceState);

            // Registered before initialization and before the App loads, because shared code such
            // as LoginPage resolves these interfaces through DependencyService.
            DependencyService.Register<ILoggerException, LoggerException>();
            DependencyService.Register<ILoginInitialSetup, LoginInitialSetup>();
            DependencyService.Register<INotification, NotificationHelper>();
            DependencyService.Register<IKeyboardHelper, KeyboardHelper>();
            DependencyService.Register<IMenuNavigation, MenuNavigation>();
            DependencyService.Register<ILoading, LoadingHelper>();
            // Registered as a singleton, so IInitialization.Init and RunInitialization both act on
            // Initialization.Instance.
            DependencyService.RegisterSingleton<IInitialization>(Initialization.Instance);
            DependencyService.Register<IFileDialogActivity, FileDialogHelper>();
            DependencyService.Register<IDownloadFile, DownloadFileHelper>();
            DependencyService.Register<IFileSystem, FileSystemHelper>();

            // The server's sync alert is shown to the user as a long toast.
            AppSettings.PushCriticalAlert = message => Device.BeginInvokeOnMainThread(() => DependencyService.Get<INotification>().Alert(message, TSpan.TLong));
            // Settings, storage paths and sync are set up before the push intent is handled and
            // before the App loads.
            RunInitialization();
            // Hands the launch intent to the push plugin on each OnCreate, once settings are
            // ready.
            FirebasePushNotificationManager.ProcessIntent(this, Intent);
            // Runs last, once services and settings are in place.
            LoadApplication(new App());
        }

        /// <summary>
        /// Runs Initialization with the start's settings; sign-out runs it again through IInitialization.Init.
        /// </summary>
        internal static void RunInitialization()
        {
            // Reset on every run, so the rerun at sign-out also sets the level back to Error.
            Logger.LogLevel = LogLevel.Error;
            // ServerUrl comes from the MANAGER_SERVER_URL environment variable and is null when
            // that variable is unset.
            var env = new ApplicationConfig
            {
                EnvName = EnvironmentName.LIVE,
                ApiKey = "manager-android",
                AppName = "Manager",
                AppVersion = "1.0.0",
                ServerUrl = System.Environment.GetEnvironmentVariable("MANAGER_SERVER_URL"),
            };
            // The database sits in internal app storage (FilesDir), while pictures and backups go
            // to the external files folders set below.
            var appConfig = new AppConfig
            {
                DbName = "Manager.db",
                DbPath = System.IO.Path.Combine(Forms.Context.FilesDir.AbsolutePath, "Manager.db"),
                BackupFolderName = "Backup",
                LoggerFolderName = "Logs",
                PictureDirectoryName = "Pictures",
                BackUpFileName = "ManagerBackup.zip",
                BackUpPicFileName = "ManagerPictures.zip",
                App = Apps.Manager,
            };
            // Assigned before Run, so both paths are in place when initialization starts.
            AppSettings.PicturesPath = Forms.Context.GetExternalFilesDir(appConfig.PictureDirectoryName).AbsolutePath;
            AppSettings.DBBackupPath = Forms.Context.GetExternalFilesDir(appConfig.BackupFolderName).AbsolutePath;
            // Hands over the Manager's sync set: ManagerSync, whose UploadSync does nothing,
            // together with its data and service classes.
            Initialization.Instance.Run(env, new ManagerSync(), new ManagerSyncData(), new ManagerSyncService(), appConfig);
        }
    }
}
