/*
 * Reads and writes building-related records through DataService: buildings by primary key,
 * no-access reasons and no-access records, and the entity ID mapped to a building. One save method
 * picks between insert and update from the record's ID.
 */
using System.Collections.Generic;
using CalveLix.Data;
using CalveLix.Models;
using CalveLix.Models.AssetAuditor;

namespace CalveLix.Shared.Data.LMV
{
    public class BuildingData
    {
        /// <summary>
        /// Any exception from the read is caught and returned as null, so callers must check for
        /// null.
        /// </summary>
        public static Building GetBuilding(int id)
        {
            try
            {
                return DataService.ReadByPrimaryId<Building>(id);
            }
            catch
            {
                return null;
            }
        }

        public static void InsertNoAccessReason(EntityNoAccess noAccess)
        {
            // A NoAccessId of 0 marks an unsaved record, which is inserted; any other value
            // updates the existing row.
            if (noAccess.NoAccessId == 0)
            {
                DataService.ExecuteInsert(noAccess);  
            }
            else
            {
                DataService.ExecuteUpdate(noAccess);
            }
        }

        public static List<NoAccessReason> NoAccessReasons
        {
            get { return DataService.ExecuteQuery<NoAccessReason>("SELECT ReasonID, ReasonDescription FROM sys_NoAccessReasons ORDER BY ReasonDescription"); }
        }

        public static EntityNoAccess GetNoAccess(int noaccessid)
        {
            return DataService.ReadByPrimaryId<EntityNoAccess>(noaccessid);
        }

        public static int GetEntityId(int buildingId)
        {
            // Only Map_Entity rows with EntityType 'B' count here; mappings of other entity types
            // with the same BuildingID are ignored.
            return DataService.ExecuteScalar<int>($"SELECT EntityID FROM Map_Entity WHERE BuildingID = {buildingId} AND EntityType = 'B'");
        }
    }
}
