/*
 * Note text with its timestamp for upload.
 */
using System;

namespace CalveLix.Models.Sync
{
    public class UploadEntityNote
    {
        public string Note { get; set; }
        
        public DateTime Timestamp { get; set; }
    }
}
