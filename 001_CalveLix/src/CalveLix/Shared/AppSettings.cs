/*
 * Holds process-wide app state in static members: file and folder names set by Initialize, the API
 * configuration, the current user and auth cookie, and shared service instances. The API key in
 * use is derived from the configuration plus an optional user token. AppSpecificConfig must
 * therefore be assigned before SetUserToken, and assigning it again drops any token. The URL and
 * debug properties read the configuration on each access and give null while it is unset.
 */
using System;
using System.Net;
using CalveLix.Shared.Api.Base;
using CalveLix.Shared.Environment;
using CalveLix.Shared.Encryption;
using CalveLix.Shared.Image;
using CalveLix.Shared.Logging;
using CalveLix.Shared.Models;
using CalveLix.Shared.Sync;

namespace CalveLix.Shared
{
    public static class AppSettings
    {
        public static bool IsAlertShowed { get; set; } = false;
        private const string TOKENFORMAT = "{0}:{1}";
        private const string ENCKEY = "ENCRYPTION_KEY_PLACEHOLDER";
        private const string DEBUGINFO = "{4}{1}Application Version: {0}{1}Environment: {2}{1}LogLevel: {3}";
        private static ApplicationConfig _appConfig;
        private static string _apiKey;
        public delegate void PushMessage(string message);
        public static PushMessage PushCriticalAlert { get; set; }
        public static Models.Apps App { get; private set; }
        /// <summary>
        /// The value must be non-null because its ApiKey is read, and setting it resets the
        /// effective key to the plain configured key.
        /// </summary>
        public static ApplicationConfig AppSpecificConfig {
            get => _appConfig;
            set
            {
                _appConfig = value;
                _apiKey = value.ApiKey;
            } 
        }
        public static string LogFileDir { get; set; }
        public static string ApiKey => _apiKey;

        public static Cookie AuthCookie { get; internal set; }
        public static string LogFilePath { get; set; }
        public static string FileViewerUrl => AppSpecificConfig?.FileViewerUrl;
        public static string ElearningViewerUrl => AppSpecificConfig?.ElearningUrl;
        public static string LIMSUrl => AppSpecificConfig?.LIMSUrl;
        public static string DatabaseFileName { get; private set; }
        public static string BackupFolderName { get; private set; }
        public static string LoggerFolderName { get; private set; }
        public static string BackUpFileName { get; private set; }
        public static string BackUpPicFileName { get; private set; }
        public static string PictureFileName { get; private set; }
        private static string _picPath = null;
        public static string PicturesPath
        {
            get
            {
                return _picPath;
            }
            set
            {
                _picPath = value;
            }
        }
        public static string AssetPath
        {
            get
            {
                return System.Environment.GetFolderPath(System.Environment.SpecialFolder.MyDocuments);
            }
        }
        private static string _dbPath = null;
        public static string DbPath
        {
            get
            {
                // Built once from the documents folder and DatabaseFileName and then cached. If no
                // path was set earlier, Initialize must have supplied DatabaseFileName before the
                // first read.
                if (_dbPath == null)
                    _dbPath = System.IO.Path.Combine(AssetPath, DatabaseFileName);

                return _dbPath;
            }
        }
        public static string DBBackupPath { get; set; }
        public static string DomainUrl => AppSpecificConfig?.ApiUrl;
        public static UserAccount LocalUser { get; set; } = null;

        /// <summary>
        /// Recomputed from ENCKEY through Sha256HashUtility on every read.
        /// </summary>
        public static string SaltKey => Sha256HashUtility.GetKeyUsingString(ENCKEY);
        private static SyncSettings _syncSettings = new SyncSettings();
        public static SyncSettings SyncSettings
        {
            get
            {
                return _syncSettings;
            }
            set
            {
                _syncSettings = value;
            }
        }
        /// <summary>
        /// The app name comes first, then version, environment and log level each on their own
        /// line, because {4} leads the format and {1} is the newline.
        /// </summary>
        public static string DebugInfo => string.Format(DEBUGINFO, AppSpecificConfig?.AppVersion,
                                                System.Environment.NewLine, AppSpecificConfig?.EnvName,
                                                Logger.LogLevel.ToString(), AppSpecificConfig?.AppName);

        public static IImageProcessor<object> ImageProcessor { get; set; }
        public static ISyncService<object, object> SyncTaskService { get; set; }
        public static ISyncServiceBase SyncWrapper { get; set; }
        public static ISyncData<object> SyncData { get; set; }

        /// <summary>
        /// Clears only the cookie and the user, so the API key and any token inside it stay as set.
        /// </summary>
        public static void ClearDown()
        {
            AppSettings.AuthCookie = null;
            AppSettings.LocalUser = null;
        }

        public static void SetUserToken(string token)
        {
            // Does nothing at all until a configuration has been assigned.
            if (AppSettings.AppSpecificConfig == null)
                return;

            if (token == null)
            {
                _apiKey = AppSettings.AppSpecificConfig.ApiKey;
                return;
            }

            // With ApiKey K and token T the effective key becomes K:T, and a null token restores
            // the plain K.
            _apiKey = String.Format(TOKENFORMAT, AppSettings.AppSpecificConfig.ApiKey, token);
        }

        public static void Initialize(AppConfig appConfig)
        {
            DatabaseFileName = appConfig.DbName;
            BackupFolderName = appConfig.BackupFolderName;
            LoggerFolderName = appConfig.LoggerFolderName;
            PictureFileName = appConfig.PictureDirectoryName;
            BackUpFileName = appConfig.BackUpFileName;
            BackUpPicFileName = appConfig.BackUpPicFileName;
            // A path that was already set, or already computed by DbPath, is kept, so the first
            // non-null value wins.
            _dbPath = _dbPath ?? appConfig.DbPath;
            App = appConfig.App;
        }
    }
}
