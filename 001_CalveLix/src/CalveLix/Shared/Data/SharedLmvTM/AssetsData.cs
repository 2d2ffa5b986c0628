/*
 * Builds SQL over the asset hierarchy (site, building, area, optional space and type) and maps the
 * results to AssetRecord or TaskRecord lists through DataService. GetAssetDetailList is the shared
 * base: the other asset lookups pass it a WHERE clause or an extra JOIN, which is appended after
 * its last join. Task lists split into open tasks, whose status is neither 2 nor 3, and closed
 * tasks that have no signature and are not named in a no-access tag. Smaller helpers read and
 * update single assets, building coordinates, barcodes and asset requests.
 */
using CalveLix.Data;
using CalveLix.Shared.Models.SharedLmvTM;

using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using System.Text;

namespace CalveLix.Shared.Data.SharedLmvTM
{
    public static class AssetsData
    {
        /// <summary>
        /// queryAppend is added after the final join, separated by a space, so it must be text that
        /// can follow a join, such as a WHERE condition or another JOIN. With the empty default,
        /// every asset that has building, area, type, site and Map_Entity rows is returned. A null
        /// query result becomes an empty list.
        /// </summary>
        public static List<AssetRecord> GetAssetDetailList(string queryAppend = "")
        {
            StringBuilder sb = new StringBuilder();
            sb.Append("SELECT S.SiteID, A.AssetAreaID, B.BuildingID, A.AssetID, A.Name AssetName, AAT.AssetTypeName AssetType, IFNULL(AAS.AssetSpaceName, 'Unknown Space') Space, A.Barcode, TTC.Counter Asset, S.SiteName Site, B.AddressLine1 Building, AA.AssetAreaName Area, A.AssetStatusID Health, AAT.OrgID ");
            sb.Append("FROM Asset A ");
            sb.Append("INNER JOIN Building B ON A.BuildingID = B.BuildingID ");
            sb.Append("INNER JOIN Asset_Area AA ON A.AssetAreaID = AA.AssetAreaId ");
            sb.Append("LEFT JOIN Asset_Space AAS ON A.AssetSpaceID = AAS.AssetSpaceID ");
            sb.Append("INNER JOIN Asset_Type AAT ON A.AssetTypeID = AAT.AssetTypeID ");
            sb.Append("INNER JOIN Site S ON B.SiteID = S.SiteID ");
            sb.Append("INNER JOIN Map_Entity ME ON ME.AssetID = A.AssetID ");
            // The derived table counts each entity's tasks whose status is neither 2 nor 3.
            // Because of the LEFT JOIN, the Asset column is null for assets with no such task. An
            // asset mapped to several entities appears once per mapping.
            sb.Append("LEFT JOIN (SELECT EntityID, COUNT(*) AS Counter FROM Task T WHERE T.TaskStatusID != 2 AND T.TaskStatusID != 3 GROUP BY EntityID) AS TTC ON TTC.EntityID = ME.EntityID");

            if (!queryAppend.IsNullOrEmpty())
                sb.Append(" " + queryAppend);

            var results = DataService.ExecuteQuery<AssetRecord>(sb.ToString());

            return results ?? new List<AssetRecord>();
        }
        public static AssetRecord GetAssetDetailById(int assetID)
        {
            // Yields null when no asset matches, since FirstOrDefault of an empty list gives the
            // default.
            return GetAssetDetailList($"WHERE A.assetID ={assetID}").FirstOrDefault();
        }

        public static List<TaskRecord> TaskDetails
        {
            get
            {
                StringBuilder sb = new StringBuilder();
                sb.Append("SELECT S.SiteID, A.AssetAreaID, B.BuildingID, A.AssetID, A.Name AssetName, AAT.AssetTypeName AssetType, IFNULL(AAS.AssetSpaceName, 'Unknown Space') Space, A.Barcode, t.TaskID, t.TaskPlanTitle, t.DueDate DueDateText, t.AttemptCount, S.SiteName Site, B.AddressLine1 Building, AA.AssetAreaName Area, A.AssetStatusID Health, AAT.OrgID ");
                sb.Append("FROM Asset A ");
                sb.Append("INNER JOIN Building B ON A.BuildingID = B.BuildingID ");
                sb.Append("INNER JOIN Asset_Area AA ON A.AssetAreaID = AA.AssetAreaId ");
                sb.Append("LEFT JOIN Asset_Space AAS ON A.AssetSpaceID = AAS.AssetSpaceID ");
                sb.Append("INNER JOIN Asset_Type AAT ON A.AssetTypeID = AAT.AssetTypeID ");
                sb.Append("INNER JOIN Site S ON B.SiteID = S.SiteID ");
                sb.Append("INNER JOIN Map_Entity ME ON ME.AssetID = A.AssetID ");
                // This inner join yields one row per open task, and it drops assets that have no
                // open task.
                sb.Append("INNER JOIN Task T ON T.EntityID = ME.EntityID ");
                sb.Append("WHERE T.TaskStatusID != 2 AND T.TaskStatusID != 3 ");

                var results = DataService.ExecuteQuery<TaskRecord>(sb.ToString());

                return results ?? new List<TaskRecord>();
            }
        }
        public static List<TaskRecord> CompletedTaskDetailLists
        {
            get
            {
                // Each row marked no-access holds comma-separated task ids in Tag. These are
                // gathered here so that the query below can exclude those tasks.
                List<Models.LMV.TaskNoAccess> noAssetAccess = DataService.ExecuteQuery<Models.LMV.TaskNoAccess>("SELECT * FROM Task_NoAccess WHERE MarkNoAccess = 1");
                StringBuilder sb1 = new StringBuilder();
                string tagNotAccess = string.Empty;
                if (noAssetAccess != null)
                {
                  
                    foreach (var lst in noAssetAccess)
                    {


                        // Each tag adds its parsed id list plus a comma. For example, tags "5,x,7"
                        // and "9" build " 5,7, 9,".
                        sb1.Append($" {ToIdList(lst.Tag)},");
                    }
                    tagNotAccess = sb1.ToString();
                    // Drops the trailing comma, turning " 5,7, 9," into " 5,7, 9".
                    tagNotAccess = tagNotAccess.Substring(0, tagNotAccess.Length - 1);
                   }

                StringBuilder sb = new StringBuilder();
                sb.Append("SELECT S.SiteID, A.AssetAreaID, B.BuildingID, A.AssetID, A.Name AssetName, AAT.AssetTypeName AssetType, IFNULL(AAS.AssetSpaceName, 'Unknown Space') Space, A.Barcode, t.TaskID, t.TaskPlanTitle, t.DueDate DueDateText, S.SiteName Site, B.AddressLine1 Building, AA.AssetAreaName Area, A.AssetStatusID Health, AAT.OrgID ");
                sb.Append("FROM Asset A ");
                sb.Append("INNER JOIN Building B ON A.BuildingID = B.BuildingID ");
                sb.Append("INNER JOIN Asset_Area AA ON A.AssetAreaID = AA.AssetAreaId ");
                sb.Append("LEFT JOIN Asset_Space AAS ON A.AssetSpaceID = AAS.AssetSpaceID ");
                sb.Append("INNER JOIN Asset_Type AAT ON A.AssetTypeID = AAT.AssetTypeID ");
                sb.Append("INNER JOIN Site S ON B.SiteID = S.SiteID ");
                sb.Append("INNER JOIN Map_Entity ME ON ME.AssetID = A.AssetID ");
                sb.Append("INNER JOIN Task T ON T.EntityID = ME.EntityID ");
                
                // A closed task stays listed only while neither TaskSignatures nor
                // Map_Signature_Task holds a row for it.
                sb.Append("WHERE TaskID NOT IN (SELECT TaskID FROM TaskSignatures UNION SELECT TaskID FROM Map_Signature_Task) ");
                sb.Append("AND (T.TaskStatusID = 2 OR T.TaskStatusID = 3) ");
                if (noAssetAccess != null)
                {
                    sb.Append("AND TaskID NOT IN ("+ tagNotAccess +")");
                }

               
                var results = DataService.ExecuteQuery<TaskRecord>(sb.ToString());
                return results ?? new List<TaskRecord>();
            }
        }

        public static void UpdateAsset(Asset asset) =>
           DataService.ExecuteUpdate(asset);

        public static Asset GetAssetByID(int ID)
        {
            var result = DataService.ReadByPrimaryId<Asset>(ID);

            // A missing row gives a new, empty Asset instead of null.
            return result ?? new Asset();
        }

        public static int GetEntityIdByAssetId(int assetID)
        {
            try
            {
                return DataService.ExecuteScalar<int>($"SELECT EntityID FROM Map_Entity WHERE AssetID = {assetID};");
            }
            catch {
                // Any query failure is reported as entity id 0.
                return 0;
            }
        }

        public static List<AssetRecord> GetAssetDetailByBarcode(string barcode, int orgID)
        {
            // Doubling single quotes keeps the barcode inside the SQL string literal. The org id
            // limits matches to asset types of that organisation.
            return GetAssetDetailList($"WHERE A.Barcode = '{barcode?.Replace("'", "''")}' AND AAT.OrgID = {orgID}");
        }

        public static bool CheckLatLangForBuilding(int assetId)
        {
            var latlng = DataService.ExecuteScalar<string>($"SELECT b.LongLat FROM Building b INNER JOIN Map_Entity me ON b.BuildingID = me.BuildingID AND me.AssetID = {assetId}");

            // True means the building has no coordinates yet: a null result and an empty LongLat
            // both count as missing.
            return latlng == null ? true : latlng.IsNullOrEmpty();
        }

        public static void UpdateLongLatForBuilding(string longlat, int assetId)
        {
            // The target is one building mapped to the asset in Map_Entity, picked by LIMIT 1.
            DataService.ExecuteNonQuery($"UPDATE Building SET Longlat = '{longlat?.Replace("'", "''")}' WHERE BuildingID = (SELECT BuildingID FROM Map_Entity WHERE AssetID = {assetId} LIMIT 1)");
        }

        public static bool CheckAssetBarcodeExist(string barcode, int buildingId)
        {
            return DataService.ExecuteScalar<int>($"SELECT COUNT(*) FROM Asset a INNER JOIN Building b ON b.BuildingID = a.BuildingID WHERE a.Barcode = '{barcode?.Replace("'", "''")}' AND a.BuildingID = {buildingId}") > 0;
        }

        public static AssetRequest AssetRequestByAssetId(int assetId)
        {
            return DataService.ExecuteQuery<AssetRequest>($"SELECT * FROM Asset_Request WHERE AssetID = {assetId}").FirstOrDefault();
        }

        public static List<AssetRecord> GetAssetRecordDetails()
        {
            // The extra INNER JOIN keeps only assets that have a request, and an asset with
            // several requests appears once per request.
            return GetAssetDetailList($"INNER JOIN Asset_Request AR ON AR.AssetID = A.AssetID");
        }

        public static List<AssetRequest> AssetRequestList(int assetId)
        {
            return DataService.ExecuteQuery<AssetRequest>($"SELECT * FROM Asset_Request WHERE AssetID = {assetId}");
        }

        /// <summary>
        /// Keeps only the parts that parse as integers, with surrounding whitespace allowed. For
        /// example, "12, 3,a" gives "12,3", and null gives an empty string.
        /// </summary>
        private static string ToIdList(string ids)
        {
            var result = new List<long>();
            if (ids != null)
            {
                foreach (var part in ids.Split(','))
                {
                    long id;
                    if (long.TryParse(part, NumberStyles.Integer, CultureInfo.InvariantCulture, out id))
                        result.Add(id);
                }
            }

            return string.Join(",", result);
        }

    }
}
