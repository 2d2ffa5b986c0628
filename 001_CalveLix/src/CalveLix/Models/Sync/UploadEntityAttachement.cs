/*
 * File attached to an upload, with its content held in a string.
 */
using System;

namespace CalveLix.Models.Sync
{
	public class UploadEntityAttachement
	{
        public string FileType { get; set; }

        public string FileName { get; set; }

        public string AttachmentContent { get; set; }
        
        public DateTime TimeStamp { get; set; }
    }
}
