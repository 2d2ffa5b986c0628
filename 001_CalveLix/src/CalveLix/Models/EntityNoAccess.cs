/*
 * Records that an entity could not be accessed, with a reason id, time and comment, under the
 * table name Entity_NoAccess.
 */
using System;
using CalveLix.Shared.Data.Base;

namespace CalveLix.Models
{
    [Table(TABLENAME)]
    public class EntityNoAccess
	{
        private const string TABLENAME = "Entity_NoAccess";

        [PrimaryKey, AutoIncrement]
        public int NoAccessId { get; set; }
        public int ReasonId { get; set; }
        public int EntityId { get; set; }
        public DateTime TimeStamp { get; set; }
        public string Comment { get; set; }
	}
}
