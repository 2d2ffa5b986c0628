/*
 * Photo to upload, with its content held as a string.
 */
using System;

namespace CalveLix.Models.Sync
{
    public class UploadEntityPhoto
    {
        public string ImageType { get; set; }

        public string ImageName { get; set; }

        public string ImageContent { get; set; }

        public DateTime TimeStamp { get; set; }
    }
}
