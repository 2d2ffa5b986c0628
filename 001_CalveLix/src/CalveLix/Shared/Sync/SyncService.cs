/*
 * Schedules and runs synchronisation through one shared instance. A timer fires every
 * SyncFrequencyMins minutes. If AutoSync is on it runs a sync; otherwise it raises SyncMissed when
 * uploads are pending. A sync checks whether it is allowed and whether the server answers, then
 * downloads and uploads through AppSettings.SyncWrapper, moving Status through Downloading,
 * Uploading and UpToDate. Results are reported through the delegate properties.
 * SyncConnectionException, which carries the network state at the moment of failure, is handled
 * apart from other errors.
 */
using System;
using System.Threading.Tasks;
using System.Timers;

using CalveLix.Shared.Logging;

namespace CalveLix.Shared.Sync
{
    public class SyncConnectionException : Exception
    {
        public SyncConnectionException(string message) : base(message)
        {
        }

        public SyncConnectionException(string message, Network.NetworkState networkState) : base(message)
        {
            State = networkState;
        }

        public Network.NetworkState State { get; set; }
    }

    public class SyncService
    {
        #region Fields

        /// <summary>
        /// Created on first access to Instance and cleared again by Dispose.
        /// </summary>
        private static SyncService _instance;
        
        private Timer _timer;

        private const string CLASSNAME = "SyncService";

        #endregion

        #region Events

        public SyncEvent SyncStarted { get; set; }
        public SyncEvent SyncHasNewData { get; set; }
        public SyncEvent SyncFailed { get; set; }
        public SyncEvent SyncMissed { get; set; }
        public SyncEvent SyncConnectivityDrop { get; set; }
        public SyncNotAllowed SyncNotAllowed { get; set; }
        public SyncEvent SyncCompleted { get; set; }

        #endregion

        #region Public Properties

        public SyncStatus Status { get; private set; }

        public string LastException { get; private set; }

        /// <summary>
        /// Passed to DownloadSync and UploadSync so the task with this id is neither removed nor
        /// cleared from the device.
        /// </summary>
        public int? CurrentItemId { get; set; }

        public bool IsSynchronizing { get; private set; }

        #endregion

        #region Singleton

        public static SyncService Instance
        {
            get
            {
                if (_instance == null)
                    _instance = new SyncService();

                return _instance;
            }
        }

        #endregion

        #region Constructor

        private SyncService()
            : base()
        {
            // The interval is in milliseconds, so 30 minutes gives 30 * 60 * 1000 = 1,800,000.
            // SyncFrequencyMins is read only here, so later changes to it do not alter the timer.
            _timer = new Timer(AppSettings.SyncSettings.SyncFrequencyMins * 60 * 1000);
            _timer.Elapsed += Timer_Tick;
            _timer.Enabled = true;
        }

        #endregion

        #region Public Methods

        public async Task RunSynchronizeAsync(bool configureAwait = false)
        {
            // Runs the sync on a thread-pool thread. With configureAwait false, the code after the
            // await may continue on a different context from the caller's.
            await Task.Run(() => InternalSynchronize()).ConfigureAwait(configureAwait);
        }

        public void Dispose()
        {
            if (_timer != null)
            {
                _timer.Stop();
                _timer.Dispose();
            }

            // Clearing _instance makes the next Instance access build a new service with a new
            // timer.
            _timer = null;
            _instance = null;
        }

        #endregion

        #region Private Methods

        private void InternalSynchronize()
        {
            if (!IsAllowedToSync())
            {
                Status = SyncStatus.NotAllowed;
                // Reports IsSynchronizing, which is one reason a sync can be refused, together
                // with the current network state.
                this.SyncNotAllowed(IsSynchronizing, AppSettings.SyncSettings.GetNetworkState());
                return;
            }

            try
            {
                IsSynchronizing = true;
                // The timer is paused while the sync runs, so a tick cannot start another sync.
                // IsSynchronizing also makes IsAllowedToSync refuse overlapping calls.
                _timer.Enabled = false;

                SyncStarted?.Invoke();

                if (CanConnect())
                {
                    Status = SyncStatus.Downloading;

                    if (AppSettings.SyncWrapper.DownloadSync(CurrentItemId))
                        SyncHasNewData?.Invoke();

                    Status = SyncStatus.Uploading;
                    
                    // Upload runs after download in every cycle, so items removed by the download
                    // are no longer in the queue here.
                    AppSettings.SyncWrapper.UploadSync(CurrentItemId);

                    Status = SyncStatus.UpToDate;
                }
                else
                    Status = SyncStatus.CannotConnect;
            }
            catch (SyncConnectionException ex)
            {
                Status = SyncStatus.CannotConnect;
                LastException = ex.Message;

                Logger.LogException(CLASSNAME, "InternalSynchronise", "SyncConnectionException during sync", ex, ex.StackTrace, true);

                SyncConnectivityDrop?.Invoke();
            }
            catch (Exception ex)
            {
                Status = SyncStatus.Error;
                LastException = ex.Message;

                Logger.LogError(CLASSNAME, "InternalSynchronise", "Exception during sync", ex, ex.StackTrace);

                SyncFailed?.Invoke();
                // When no SyncFailed handler is attached, the user is shown a critical alert
                // instead.
                if (SyncFailed == null)
                    AppSettings.PushCriticalAlert?.Invoke("Kindly restart the application to proceed furthure");
            }
            finally
            {
                IsSynchronizing = false;
                // _timer is checked because Dispose may have run while the sync was in progress.
                if (_timer != null)
                    _timer.Enabled = true;

                // Raised after every attempt that passed IsAllowedToSync, whether it succeeded or
                // failed. It is not raised when the sync was refused.
                SyncCompleted?.Invoke();
            }
        }

        #endregion

        #region Event Handlers

        private void Timer_Tick(object sender, ElapsedEventArgs e)
        {
            if (AppSettings.SyncSettings.AutoSync)
            {
                InternalSynchronize();
            }
            else
            {
                if (AppSettings.SyncSettings.NotificationsEnabled && AppSettings.SyncData.HasPendingUploads())
                    SyncMissed?.Invoke();
            }
        }

        #endregion

        private bool IsAllowedToSync()
        {
            if (IsSynchronizing)
                return false;

            if (AppSettings.LocalUser == null)
                return false;

            // With WifiOnly set, an unknown Wi-Fi state (no DeviceNetwork) counts as not connected
            // to Wi-Fi.
            if (AppSettings.SyncSettings.WifiOnly
                && (AppSettings.SyncSettings.IsWifiConnection == null || AppSettings.SyncSettings.IsWifiConnection == false))
                return false;

            if (!AppSettings.SyncSettings.HasInternetAccess)
                return false;

            return true;
        }

        private bool CanConnect()
        {
            // Blocks on the reachability check. This runs inside the try, so an exception here
            // ends with Status set to Error.
            return Api.SystemService.GetCanConnectAsync().Result.Success;
        }

        public bool HasPendingUploads()
        {
            return AppSettings.SyncData.HasPendingUploads();
        }
    }
}
