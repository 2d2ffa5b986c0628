/*
 * Holds a task's start and completion times as plain strings.
 */
namespace CalveLix.Models.AssetAuditor
{
    public class TaskSchedule
    {
        public string Started { get; set; }

        public string Completed { get; set; }
    }
}
