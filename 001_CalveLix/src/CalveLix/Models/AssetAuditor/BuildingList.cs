/*
 * Flat building summary for listing: address parts, entity and task ids, and progress counts such
 * as Completed and NoAccess beside a Health string.
 */
using Newtonsoft.Json;

namespace CalveLix.Models.AssetAuditor
{
    public class BuildingList
    {
        public int BuildingId { get; set; }

        public string AddressLine1 { get; set; }

        public string AddressLine2 { get; set; }

        public string City { get; set; }

        public int EntityId { get; set; }

        public int Reserved { get; set; }

        public string Health { get; set; }

        public int Completed { get; set; }

        public int NoAccess { get; set; }

        public string Postcode { get; set; }

        /// <summary>
        /// Due date and time stay strings, as in Task, so no parsing or time zone applies here.
        /// </summary>
        public string DueDate { get; set; }
        
        public string DueTime { get; set; }

        public string TaskID { get; set; }
    }
}
