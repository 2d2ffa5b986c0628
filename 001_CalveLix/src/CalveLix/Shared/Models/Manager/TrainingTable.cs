/*
 * Maps training records to the "Training" table with the same fields as Training.
 */
using CalveLix.Shared.Data.Base;

namespace CalveLix.Shared.Models.Manager
{
    [Table(TABLENAME)]
    public class TrainingTable
    {
        private const string TABLENAME = "Training";
        /// <summary>
        /// CourseId is the key, so there is one row per course.
        /// </summary>
        [PrimaryKey]
        public int CourseId { get; set; }
        public string CourseTitle { get; set; }
        public string AssignedBy { get; set; }
        public string RenewalPeriodName { get; set; }
        public string CourseTypeName { get; set; }
        public string RenewalDate { get; set; }
        public string CompletionDate { get; set; }
        public string Result { get; set; }
    }
}
