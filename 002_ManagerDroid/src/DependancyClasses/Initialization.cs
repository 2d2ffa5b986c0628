/*
 * Prepares the app on Android and resets it later through one shared instance. Run must come
 * first: it loads settings, names the device, makes sure a local SQLite database exists, stores
 * the sync services and daily log path in the shared AppSettings, and starts sync for a user
 * already on the device. ClearDownAsync undoes this by logging off, clearing settings and the
 * user, replacing the database with the bundled copy and deleting stored pictures. The
 * IsInitialized flag links the two, so each can only follow the other.
 */
using Android.App;
using CalveLix.Shared;
using CalveLix.Shared.Api;
using CalveLix.Shared.Api.Base;
using CalveLix.Shared.Data;
using CalveLix.Shared.Environment;
using CalveLix.Shared.Forms.Interfaces;
using CalveLix.Shared.Models;
using CalveLix.Shared.Network;
using CalveLix.Shared.Sync;
using SQLitePCL;
using System;
using System.IO;
using System.Threading.Tasks;
using Xamarin.Forms;

namespace Manager.Droid.DependancyClasses
{
    public partial class Initialization : IInitialization
    {
        private static Initialization _instance;

        /// <summary>
        /// Created on first access and reused after that.
        /// </summary>
        public static Initialization Instance => _instance ?? (_instance = new Initialization());
        public static bool IsInitialized { get; private set; }
        public static bool IsDBCreated { get; private set; }

        public void Run(ApplicationConfig env, ISyncServiceBase syncWrapper, ISyncData<object> syncData, ISyncService<object, object> syncservice, AppConfig appConfig)
        {
            // Later calls do nothing until ClearDownAsync clears the flag.
            if (IsInitialized)
                return;

            AppSettings.Initialize(appConfig);

            env.DeviceName = string.Format("{0} {1}", Android.OS.Build.Manufacturer, Android.OS.Build.Model);

            // The SQLite native provider is set up before any database work.
            Batteries_V2.Init();

            // The bundled copy is made only when no file exists, so existing local data is kept.
            if (!File.Exists(AppSettings.DbPath))
            {
                CreateDB();
            }
            IsDBCreated = true;

            AppSettings.SyncSettings = SyncSettings.Load();
            AppSettings.SyncWrapper = syncWrapper;
            AppSettings.SyncTaskService = syncservice;
            AppSettings.SyncData = syncData;
            AppSettings.AppSpecificConfig = env;

            AppSettings.LogFileDir = Forms.Context.GetExternalFilesDir(AppSettings.LoggerFolderName).AbsolutePath;
            // One log per day, named yyyyMMdd.log from the day Run executes.
            AppSettings.LogFilePath = Path.Combine(AppSettings.LogFileDir, DateTime.Now.ToString("yyyyMMdd") + ".log");

            // Set after Load because Load replaces the settings object.
            AppSettings.SyncSettings.DeviceNetwork = new AndroidDeviceNetwork();

            if (AccountData.HasLocalUser())
            {
                AccountData.GetLocalUser();

                // The result is not awaited, so Run does not wait for sync to finish.
                if (AppSettings.SyncSettings.AutoSync)
                    SyncService.Instance.RunSynchronizeAsync();
            }

            IsInitialized = true;
        }

        public async Task<bool> ClearDownAsync()
        {
            // Returns false when Run has not completed.
            if (!IsInitialized)
                return false;

            await AccountService.MobileLogoffAsync();
            AppSettings.ClearDown();
            AccountData.RemoveLocalUser();
            CreateDB();

            // A failed picture delete is only logged, so the reset still finishes and returns
            // true.
            try
            {
                if (Directory.Exists(AppSettings.PicturesPath))
                {
                    foreach (var file in Directory.GetFiles(AppSettings.PicturesPath))
                    {
                        if (File.Exists(file))
                        {
                            File.Delete(file);
                        }
                    }
                }
            }
            catch (Exception e)
            {
                DependencyService.Get<ILoggerException>().LogErrors("Initialization", "ClearDown", e.Message, e, e.StackTrace);
            }

            IsInitialized = false;
            return true;
        }

        private void CreateDB()
        {
            // FileMode.Create empties any existing file, so a call from ClearDownAsync replaces
            // all local data with the bundled copy.
            using (BinaryReader reader = new BinaryReader(Android.App.Application.Context.Assets.Open(AppSettings.DatabaseFileName)))
            {
                //copy db
                using (BinaryWriter writer = new BinaryWriter(File.Open(AppSettings.DbPath, FileMode.Create)))
                {
                    byte[] buffer = new byte[2048];
                    int len = 0;
                    // Read returns 0 at end of stream. The last chunk can be shorter than 2048, so
                    // only len bytes are written.
                    while ((len = reader.Read(buffer, 0, buffer.Length)) > 0)
                    {
                        writer.Write(buffer, 0, len);
                    }
                }
            }
        }
    }
}
