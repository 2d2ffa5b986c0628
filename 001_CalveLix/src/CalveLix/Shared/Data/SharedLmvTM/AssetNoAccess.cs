/*
 * Inserts or updates an entity's no-access record in Entity_NoAccess. It first looks up an
 * existing row by entity id, then either inserts the given record or takes over the found row's id
 * and updates it. It also lists the no-access reasons sorted by description and deletes an
 * entity's record.
 */
using CalveLix.Data;
using CalveLix.Models;

using System.Collections.Generic;
using System.Linq;

namespace CalveLix.Shared.Data.SharedLmvTM
{
    public class AssetNoAccess
    {
        public static void InsertOrUpdateNoAccessReason(EntityNoAccess noAccess)
        {
            var noAssetAccess = GetSysNoAccessByEntityId(noAccess.EntityId);

            if (noAssetAccess == null)
                DataService.ExecuteInsert(noAccess);
            else
            {
                // Copying the stored key onto the incoming record makes the update target the
                // existing row instead of adding another one.
                noAccess.NoAccessId = noAssetAccess.NoAccessId;
                DataService.ExecuteUpdate(noAccess);
            }
        }

        public static EntityNoAccess GetSysNoAccessByEntityId(int entityId)
        {
            var noAssetAccess = DataService.ExecuteQuery<EntityNoAccess>($"SELECT * FROM Entity_NoAccess WHERE EntityID = '{entityId}'");

            if (noAssetAccess == null)
                return null;

            return noAssetAccess.FirstOrDefault();
        }

        public static List<NoAccessReason> NoAccessReasons
            => DataService.ExecuteQuery<NoAccessReason>("SELECT * FROM sys_NoAccessReasons ORDER BY ReasonDescription");

        public static void DeleteNoAccess(int entityID)
            => DataService.ExecuteNonQuery($"Delete from Entity_NoAccess WHERE EntityID = {entityID}");
    }
}
