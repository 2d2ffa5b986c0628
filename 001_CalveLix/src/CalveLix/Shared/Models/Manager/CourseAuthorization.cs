/*
 * Links an authorization token to a course, with a creation time and the user's course status.
 */
using System;
using CalveLix.Shared.Data.Base;

namespace CalveLix.Shared.Models.Manager
{
    /// <summary>
    /// The table name comes from the private constant TABLENAME.
    /// </summary>
    [Table(TABLENAME)]
    public class CourseAuthorization
    {
        private const string TABLENAME = "CourseAuthorization";
        public Guid AuthorizationToken { get; set; }
        public int CourseId { get; set; }
        public DateTime CreatedDatetime { get; set; }
        public UserCourseStatus UserCourseStatusId { get; set; }
    }
}
