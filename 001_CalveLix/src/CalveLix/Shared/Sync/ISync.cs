/*
 * Declares sync callbacks, status codes, and contracts for reading pending upload data and running
 * download and upload syncs.
 */
using System.Collections.Generic;
using CalveLix.Shared.Network;

namespace CalveLix.Shared.Sync
{
    public delegate void SyncEvent();

    /// <summary>
    /// Reports a refused sync with whether one is already running and the current network state.
    /// </summary>
    public delegate void SyncNotAllowed(bool isSyncing, NetworkState state);

    public enum SyncStatus
    {
        UpToDate = 0,
        Uploading = 1,
        Downloading = 2,
        NotAllowed = 3,
        CannotConnect = 4,
        Error = 5,
        Success = UpToDate
    }

    public interface ISyncData<T>
    {
        bool HasIncompleteAudit();

        List<T> UploadItems { get; }

        bool HasPendingUploads();

        T GetUploadItem(int id);
    }

    public interface ISyncServiceBase
    {
        bool DownloadSync(int? currentItemId);

        void UploadSync(int? currentItemId);
    }
}
