/*
 * Upload form of a task with its asset, entity, associated tasks, signatures and asset requests.
 */
using CalveLix.Shared.Models;

namespace CalveLix.Shared.Models.TM
{
    public class UploadTMTaskItem : UploadTaskItem
    {
        public int AssetID { get; set; }

        public int EntityID { get; set; }

        public UploadAsset Asset { get; set; }

        public UploadTaskItem[] AssociatedTasks { get; set; }

        public Signatures[] Signatures { get; set; }

        public AssetRequest[] AssetRequests { get; set; }

        /// <summary>
        /// Writes the base task fields plus AssetID and EntityID; Asset, associated tasks,
        /// signatures and asset requests are left out of this text.
        /// </summary>
        public override string ToString()
        {
            return string.Format("{{ \"TaskID\":{0}, \"TaskStatusID\":{1}, \"Started\":{2}, \"Completed\":{3}, \"CompletedComments\":\"{4}\", \"AssetID\":{5}, \"EntityID\":{6} }}",
                TaskID.ToString(), TaskStatusID.ToString(), Started, Completed, CompletedComments, AssetID, EntityID);

        }
    }
}
