/*
 * Models for the LMV upload. UploadLvmItem bundles one task with its no-access Attempts,
 * Signatures and AssetRequests. UploadLvmTaskItem extends UploadTaskItem with the asset (with its
 * photos, notes, responses and samples) and associated tasks. Read-only properties placed over
 * JsonIgnore'd ones fix the key names in the JSON output: CompletedComments over
 * CompletionComments, and AssetName over Name. Each ToString writes a JSON-like line, and nested
 * items are formatted by their own ToString.
 */
using System;
using System.Linq;
using System.Threading.Tasks;
using CalveLix.Models.Sync;
using Newtonsoft.Json;

namespace CalveLix.Shared.Models.LMV
{
    public class UploadLvmItem
    {
        public UploadLvmTaskItem Task { get; set; }
        public Attempts[] Attempts { get; set; }
        public Signatures[] Signatures { get; set; }
        public AssetRequest[] AssetRequests { get; set; }

        /// <summary>
        /// Null arrays print as null and empty ones as []. For example, a null Task with no
        /// attempts gives {'Task': null, 'Attempts':[], and so on.
        /// </summary>
        public override string ToString()
        {
            return "{'Task': " + (Task == null ? "null": Task.ToString()) + ", 'Attempts':"+(Attempts==null ? "null" : "["+string.Join(",", Attempts.Select(x=>x.ToString()))+"]")+", 'Signatures':" + (Signatures == null ? "null" : "[" + string.Join(",", Signatures.Select(x => x.ToString())) + "]")
                +", 'AssetRequests':" + (AssetRequests == null ? "null" : "[" + string.Join(",", AssetRequests.Select(x => x.ToString())) + "]") + "}";
        }
    }

    public class UploadLvmTaskItem : UploadTaskItem
    {

        public int AssetID { get; set; }
        public int EntityID { get; set; }
        public UploadAsset Asset { get; set; }
        public UploadTaskItem[] AssociatedTasks { get; set; }

        public override string ToString()
        {
            // Keys use double quotes and CompletedComments is quoted, while Started and Completed
            // go in unquoted. TaskID 12 with status 3 starts the text as { "TaskID":12,
            // "TaskStatusID":3.
            return string.Format("{{ \"TaskID\":{0}, \"TaskStatusID\":{1}, \"Started\":{2}, \"Completed\":{3}, \"CompletedComments\":\"{4}\", \"AssetID\":{5}, \"EntityID\":{6} }}"
                , TaskID.ToString(), TaskStatusID.ToString(), Started, Completed, CompletedComments, AssetID, EntityID);
        }
    }

    public class UploadTaskItem
    {
        public int TaskID { get; set; }
        public int TaskStatusID { get; set; }
        public string Started { get; set; }
        public string Completed { get; set; }
        /// <summary>
        /// This property is read-only, so Newtonsoft.Json writes it under this name but leaves it
        /// unfilled when reading. Code sets CompletionComments instead, which is kept out of JSON.
        /// </summary>
        public string CompletedComments
        {
            get
            {
                return CompletionComments;
            }
        }
        [JsonIgnore]
        public string CompletionComments { get; set; }
        /// <summary>
        /// Associated and AssociatedNotComplete are JsonIgnore'd, so they are left out of the
        /// serialized JSON.
        /// </summary>
        [JsonIgnore]
        public int AssociatedNotComplete { get; set; }
        [JsonIgnore]
        public int Associated { get; set; }
        public string Signature { get; set; }
    }

    public class UploadAssetAttributeValue
    {
        public int AssetAttributeID { get; set; }
        public string AttributeValue { get; set; }
    }

    /// <summary>
    /// Download shape for a sample; UploadAssetSample has the same fields for the upload side.
    /// </summary>
    public class AssetSample
    {
        public int SampleID { get; set; }
        public int AssetID { get; set; }
        public int AnalysisTypeID { get; set; }
        public string DateOfSample { get; set; }
        public int SampleResultID { get; set; }
        public string DateOfResult { get; set; }
    }

    public class UploadAssetSample
    {
        public int SampleID { get; set; }
        public int AssetID { get; set; }
        public int AnalysisTypeID { get; set; }
        public string DateOfSample { get; set; }
        public int SampleResultID { get; set; }
        public string DateOfResult { get; set; }
    }

    /// <summary>
    /// Carries the same data as the stored Asset_Response row (Response, RAGResult, TaskObsID)
    /// under the names the upload uses.
    /// </summary>
    public class UploadAssetResponse
    {
        public string ResponseJson { get; set; }
        public string RagResult { get; set; }
        public int TaskObsID { get; set; }
    }

    public class UploadAsset
    {
        public int AssetID { get; set; }
        public int EntityID { get; set; }
        public int AssetTypeID { get; set; }
        public int AssetAreaID { get; set; }
        /// <summary>
        /// Name is JsonIgnore'd and exposed through the read-only AssetName, so JSON carries it as
        /// AssetName, and reading JSON leaves Name unset.
        /// </summary>
        [JsonIgnore]
        public string Name { get; set; }
        public string AssetName { get { return Name; } }
        public string Barcode { get; set; }
        public string Description { get; set; }
        public string RAG { get; set; }
        public string FurtherComments { get; set; }
        public int BuildingID { get; set; }
        public UploadEntityPhoto[] Photos { get; set; }
        public UploadEntityNoAccess NoAccess { get; set; }
        public UploadEntityNote[] Notes { get; set; }
        public UploadAssetAttributeValue[] AttributeValues { get; set; }
        public UploadAssetResponse[] AssetResponses { get; set; }
        public UploadAssetSample[] AssetSamples { get; set; }
        public string LongLat { get; set; }
        public int MissedPhotoCount { get; set; }
    }

    public class Signatures
    {
        public int SignatureID { get; set; }
        public string SignatureBase { get; set; }
        public string SignedPerson { get; set; }
        public DateTime SignedDatetime { get; set; }
        public int[] TaskIDs { get; set; }

        /// <summary>
        /// TaskIDs must be non-null, because string.Join is given it directly; ids 4 and 7 print as
        /// 4,7. SignatureBase is printed in full.
        /// </summary>
        public override string ToString()
        {
            return string.Format("{{'SignatureBase':{0}, 'SignatureID':{1}, 'SignaturePerson':{2}, 'SignatureDatetime':{3},'TaskIDs:'{4}}}"
                , SignatureBase, SignatureID, SignedPerson, SignedDatetime, string.Join(",",TaskIDs));
        }
    }

    public class Attempts
    {
        public int NoAccessID { get; set; }
        public int EntityID { get; set; }
        public int ReasonID { get; set; }
        public DateTime TimeStamp { get; set; }
        public string Comment { get; set; }
        public string Tag { get; set; }
        public bool MarkNoAccess { get; set; }
        public UploadEntityPhoto[] Photos { get; set; }
        public string SignatureBase { get; set; }
        public string SignedPerson { get; set; }
        public int MissedPhotoCount { get; set; }

        /// <summary>
        /// Only the number of Photos is printed, so Photos must be non-null here; SignatureBase is
        /// left out.
        /// </summary>
        public override string ToString()
        {
            return string.Format("{{'NoAccessID':{0}, 'EntityID':{1}, 'ReasonID':{2}, 'TimeStamp':{3}, 'Comment':{4}, 'Tag':{5}, 'MarkNoAccess':{6}, 'Photos':{7}, 'SignedPerson':{8}, 'MissedPhotoCount':{9}}}"
                , NoAccessID, EntityID, ReasonID, TimeStamp, Comment, Tag, MarkNoAccess, Photos.Length, SignedPerson, MissedPhotoCount);
        }
    }

    /// <summary>
    /// Upload counterpart of the stored SharedLmvTM AssetRequest, without its storage attributes.
    /// UploadLvmItem.AssetRequests resolves to this class because it sits in the same namespace.
    /// </summary>
    public class AssetRequest
    {
        public int AssetRequestID { get; set; }
        public int AssetID { get; set; }
        public string Barcode { get; set; }
        public DateTime RequestedDatetime { get; set; }

        public override string ToString()
        {
            return string.Format("{{'AssetRequestID':{0}, 'AssetID':{1}, 'Barcode':{2}, 'RequestedDatetime':{3}}}"
                , AssetRequestID, AssetID, Barcode, RequestedDatetime);
        }
    }
}
