/*
 * Maps the TaskSignatures table; TaskID is the primary key, so each task holds at most one
 * signature string.
 */
using CalveLix.Shared.Data.Base;
namespace CalveLix.Shared.Models
{
    [Table("TaskSignatures")]
    public class Signature
    {
        private const string TABLENAME = "TaskSignatures";

        [PrimaryKey]
        public int TaskID { get; set; }

        public string SignatureBase { get; set; }

    }
}
