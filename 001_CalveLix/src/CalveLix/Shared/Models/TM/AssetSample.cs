/*
 * Defines the same sample fields twice: AssetSample arrives in DownloadTMItems.AssetSample, and
 * UploadAssetSample is sent back, so a field change belongs in both. Sample and result dates stay
 * plain strings and are never parsed here.
 */
using Newtonsoft.Json;

namespace CalveLix.Shared.Models.TM
{
    /// <summary>
    /// SQLite class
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

    /// <summary>
    /// JSON class
    /// </summary>
    public class UploadAssetSample
    {
        public int SampleID { get; set; }

        public int AssetID { get; set; }

        public int AnalysisTypeID { get; set; }

        public string DateOfSample { get; set; }

        public int SampleResultID { get; set; }

        public string DateOfResult { get; set; }

    }
}
