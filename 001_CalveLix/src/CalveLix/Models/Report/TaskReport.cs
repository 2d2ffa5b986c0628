/*
 * Task outcome for a report: ids, status, priority and completion comment, with no nullable
 * numbers.
 */
namespace CalveLix.Models.Report
{
    public class TaskReport
    {
        public int TaskID { get; set; }
        public int EntityID { get; set; }
        public int TaskStatusID { get; set; }
        public int Priority { get; set; }
        public string CompletionComment { get; set; }
    }
}
