/*
 * Names the notification that a download request refers to.
 */
using System;

namespace CalveLix.Shared.Models.Manager.JavaScript
{
    public class Download
    {
        public Guid NotificationId { get; set; }
    }
}
