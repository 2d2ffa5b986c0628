/*
 * Local Task table row with timing, status, comments and signature; unlike Task, status and
 * priority are non-nullable ints.
 */
using CalveLix.Shared.Data.Base;

namespace CalveLix.Models
{
    [Table(TABLENAME)]
    public class TaskTable
    {
        private const string TABLENAME = "Task";

        /// <summary>
        /// Not marked AutoIncrement, unlike the keys of Entity_Note or Entity_Photo.
        /// </summary>
        [PrimaryKey]
        public int TaskID { get; set; }

        public string Started { get; set; }

        public string Completed { get; set; }

        public int EntityID { get; set; }

        public int TaskStatusID { get; set; }

        public int Priority { get; set; }

        public string CompletionComment { get; set; }

        public string DueDate { get; set; }

        public string DueTime { get; set; }

		public string SignatureBase64 { get; set; }

		public string SignedPerson { get; set; }
    }
}
