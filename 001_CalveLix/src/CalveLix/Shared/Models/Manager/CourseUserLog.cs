/*
 * Logs a tagged event against a course authorization token, with a time.
 */
using System;

namespace CalveLix.Shared.Models.Manager
{
    public class CourseUserLog
    {
        public Guid AuthorizationToken { get; set; }
        public string Tag { get; set; }
        public DateTime CreatedDatetime { get; set; }
    }
}
