/*
 * Base task record; status and priority are nullable, and due date and time are strings.
 */
using Newtonsoft.Json;

namespace CalveLix.Models
{
    public class Task
    {
        public int TaskID { get; set; }

        public int EntityID { get; set; }

		public int? TaskStatusID { get; set; }

        public int? Priority { get; set; }

        public string DueDate { get; set; }

        public string DueTime { get; set; }
    }
}
