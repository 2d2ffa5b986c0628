namespace CalveLix.Data
{
  using System;
  using System.Collections.Generic;
  using System.Linq;

  using CalveLix.Models;
  using CalveLix.Models.AssetAuditor;
  using CalveLix.Models.Report;
  using CalveLix.Shared;
  using CalveLix.Shared.Data.Base;

  /// <summary>
  /// Building assests data functions.
  /// </summary>
  public static class BuildingAssetsData
  {
    /// <summary>
    /// Gets the building assets.
    /// </summary>
    /// <returns>The building assets.</returns>
    /// <param name="buildingId">Building identifier.</param>
    public static List<Building> GetBuildingAssets(string buildingId)
    {
      try
      {
        var query = $"SELECT * FROM Building WHERE BuildingId = '{buildingId?.OverrideSingleQuote()}'";

        var buildingDeatil = DataService.ExecuteQuery<Building>(query);

        return buildingDeatil;
      }
      catch
      {
        return new List<Building>();
      }
    }

    /// <summary>
    /// Insert the entity noAccess reason into DB.
    /// </summary>
    /// <param name="noAccess">No access.</param>
    public static void InsertNoAccessReason(EntityNoAccess noAccess)
    {
      var entityListed = GetNoAccessByEntityId(noAccess.EntityId);

      if (entityListed == null)
        DataService.ExecuteInsert(noAccess);
      else
      {
        noAccess.NoAccessId = entityListed.NoAccessId;
        DataService.ExecuteUpdate(noAccess);
      }
    }

    /// <summary>
    /// Gets the no access item by entity identifier.
    /// </summary>
    /// <returns>The no access by entity identifier.</returns>
    /// <param name="entityId">Entity identifier.</param>
    public static EntityNoAccess GetNoAccessByEntityId(int entityId)
    {
      var result = DataService.ExecuteQuery<EntityNoAccess>($"SELECT * FROM Entity_NoAccess WHERE EntityID = '{entityId}'");

      if (result == null)
        return null;
      
      return result.FirstOrDefault();
    }

    /// <summary>
    /// Asset type spinner method.
    /// </summary>
    /// <returns>The type spinner.</returns>
    public static List<AssetType> AssetTypeSpinner()
    {
      try
      {
        var query = $"SELECT * FROM Asset_Type ORDER BY AssetTypeName";

        var assetList = DataService.ExecuteQuery<AssetType>(query);

        return assetList;
      }
      catch
      {
        return new List<AssetType>();
      }

    }

    /// <summary>
    /// Asset space spinner method.
    /// </summary>
    /// <returns>The asset space spinner.</returns>
    public static List<AssetSpace> AssetSpaceSpinner()
    {
      try
      {
        var query = $"SELECT * FROM Asset_Space ORDER BY AssetSpaceName";

        var assetList = DataService.ExecuteQuery<AssetSpace>(query);

        return assetList;
      }
      catch
      {
        return new List<AssetSpace>();
      }

    }

    /// <summary>
    /// Gets the asset detail by asset identifier.
    /// </summary>
    /// <returns>Asset List.</returns>
    /// <param name="assetId">Asset identifier.</param>
    public static List<Models.AssetAuditor.Asset> GetAssetDetailByAssetId(int assetId)
    {
      try
      {
        var query = $"SELECT * FROM Asset A JOIN Asset_Type B ON A.AssetTypeID = B.AssetTypeID WHERE AssetID = '{assetId}'";

        var result = DataService.ExecuteQuery<Models.AssetAuditor.Asset>(query);

        return result;
      }
      catch
      {
        return new List<Models.AssetAuditor.Asset>();
      }
    }

    /// <summary>
    /// Gets the asset.
    /// </summary>
    /// <returns>The asset.</returns>
    /// <param name="assetID">Asset identifier.</param>
    public static Models.AssetAuditor.Asset GetAsset(int assetID)
    {
      var result = DataService.ReadByPrimaryId<Models.AssetAuditor.Asset>(assetID);

      if (result == null)
        return null;
      
      if (result.AssetID == 0)
        return null;

      return result;
    }

    /// <summary>
    /// Updates the asset.
    /// </summary>
    /// <param name="asset">Asset.</param>
    public static void UpdateAsset(Models.AssetAuditor.Asset asset)
    {
      DataService.ExecuteUpdate(asset);
    }

    /// <summary>
    /// Gets the asset list based on building identifier.
    /// </summary>
    /// <returns>The asset list based on building identifier.</returns>
    /// <param name="buildingId">Building identifier.</param>
    public static List<Models.AssetAuditor.Asset> GetAssetListBasedOnBuildingId(string buildingId)
    {
      var query = $"SELECT * FROM Asset WHERE BuildingID = '{buildingId?.OverrideSingleQuote()}'";

      var result = DataService.ExecuteQuery<Models.AssetAuditor.Asset>(query);

      return result;
    }

    /// <summary>
    /// Gets the max asset identifier.
    /// </summary>
    /// <value>The max asset identifier.</value>
    public static int GetMaxAssetId
    {
      get
      {
        var result = DataService.ExecuteScalar<int>("SELECT IFNULL(MAX(AssetID), 0) AS AssetID FROM Asset");

        return result;
      }
    }


    /// <summary>
    /// Gets the asset type count asset code while inserting new asset.
    /// </summary>
    /// <returns>The asset type count.</returns>
    /// <param name="buildingID">Building identifier.</param>
    /// <param name="assetTypeID">Asset type identifier.</param>
    /// <param name="assetTypeName">Asset type name.</param>
    public static int GetAssetTypeCount(int buildingID, int assetTypeID, string assetTypeName)
    {
      string query = $"SELECT IFNULL(MAX(CAST(SUBSTR(Name, LENGTH(at.AssetTypeName) + 1) AS INT)), 0) " +
        $" FROM Asset a LEFT JOIN Asset_Type at ON at.AssetTypeID = a.AssetTypeID " +
        $" WHERE BuildingId = {buildingID} AND a.AssetTypeId = {assetTypeID}";

      int count = DataService.ExecuteScalar<int>(query);

      return count;
    }

    /// <summary>
    /// Maps the entity and asset.
    /// </summary>
    /// <returns><c>true</c>, if entity and asset was maped, <c>false</c> otherwise.</returns>
    /// <param name="mapEntity">Map entity.</param>
    /// <param name="asset">Asset.</param>
    public static bool InsertMapEntityAndAsset(MapEntity mapEntity, Models.AssetAuditor.Asset asset)
    {
      try
      {
        // Insert the asset
        DataService.ExecuteInsert(asset);

        // Get MaxID and newEntity registration
        int AssetID = GetMaxAssetId;

        // New Asset ID
        mapEntity.AssetID = AssetID;

        // Insert the entity 
        DataService.ExecuteInsert(mapEntity);

        return true;
      }
      catch
      {
        // Delete if failure
        DataService.ExecuteDelete(mapEntity);
        DataService.ExecuteDelete(asset);

        return false;
      }
    }

    /// <summary>
    /// Gets the entity identifier by asset identifier.
    /// </summary>
    /// <returns>The entity identifier by asset identifier.</returns>
    /// <param name="assetId">Asset identifier.</param>
    /// <param name="buildingId">Building identifier.</param>
    public static int GetEntityIdByAssetId(int assetId, int buildingId)
    {
      var result = DataService.ExecuteScalar<int>($"SELECT EntityID FROM Map_Entity WHERE AssetId = '{assetId}' AND BuildingID = '{buildingId}'");

      return result;
    }

    /// <summary>
    /// Gets the asset count by building identifier.
    /// </summary>
    /// <returns>The asset count by building identifier.</returns>
    /// <param name="buildingId">Building identifier.</param>
    public static int GetAssetCountByBuildingId(int buildingId)
    {
      var result = DataService.ExecuteScalar<int>($"SELECT COUNT(*) FROM Map_Entity WHERE BuildingId = '{buildingId}' AND AssetID != 0");

      return result;
    }


    /// <summary>
    /// Checks the no access asset.
    /// </summary>
    /// <returns>The no access asset.</returns>
    /// <param name="entityId">Entity identifier.</param>
    public static int CheckNoAccessAsset(int entityId)
    {
      var result = DataService.ExecuteScalar<int>($"SELECT COUNT(*) FROM Entity_NoAccess WHERE EntityID = '{entityId}'");

      return result;
    }

    /// <summary>
    /// Deletes the no access asset.
    /// </summary>
    /// <param name="assetId">Asset identifier.</param>
    /// <param name="buildingId">Building identifier.</param>
    public static void DeleteNoAccessAsset(int assetId, int buildingId)
    {
      // Get entityid by asset id
      int entityId = GetEntityIdByAssetId(assetId, buildingId);

      // Delete Entity_noaccess invloves existing data
      DataService.ExecuteNonQuery($"DELETE FROM Entity_NoAccess WHERE EntityID = '{entityId}'");
    }

    /// <summary>
    /// Gets the entity id by asset identifier.
    /// </summary>
    /// <returns>The entity id by asset identifier.</returns>
    /// <param name="assetID">Asset I.</param>
    public static int GetEntityIdByAssetId(int assetID)
    {
      try
      {
        int entityID = DataService.ExecuteScalar<int>($"SELECT EntityID FROM Map_Entity WHERE AssetID = {assetID};");

        return entityID;
      }
      catch
      {
        return 0;
      }
    }

    /// <summary>
    /// Gets the response by asset identifier.
    /// </summary>
    /// <returns>The response by asset identifier.</returns>
    /// <param name="assetID">Asset identifier.</param>
    public static List<Models.AssetAuditor.Asset_ResponseAA> GetResponseByAssetId(int assetID)
    {
      return DataService.ExecuteQuery<Models.AssetAuditor.Asset_ResponseAA>($"SELECT * FROM Asset_Response WHERE AssetID = {assetID}");
    }

    /// <summary>
    /// Gets the asset observation data method executed when calling observation screen.
    /// </summary>
    /// <returns>The asset observation data.</returns>
    /// <param name="assetID">Asset identifier.</param>
    public static List<AssetObservation> GetAssetObservationData(int assetID)
    {
      var result = DataService.ExecuteQuery<AssetObservation>(
        $"SELECT * FROM Asset_Observation ao LEFT JOIN Asset a ON ao.AssetTypeID = a.AssetTypeID WHERE AssetID = {assetID}");

      if (result?.Count == 0)
        return null;

      return result;
    }

    /// <summary>
    /// Saves the asset response data.
    /// </summary>
    /// <param name="response">Response.</param>
    public static void SaveAssetResponseData(Models.AssetAuditor.Asset_ResponseAA response)
    {
      var resultID = CheckAssetResponseAvailable(response.AssetID, response.ObservationID);

      if (resultID == 0)
        DataService.ExecuteInsert(response);
      else
      {
        response.ResponseID = resultID;
        DataService.ExecuteUpdate(response);
      }
    }

    /// <summary>
    /// Deletes the asset response data.
    /// </summary>
    /// <param name="response">Response.</param>
    public static void DeleteAssetResponseData(Models.AssetAuditor.Asset_ResponseAA response)
    {
      var resultID = CheckAssetResponseAvailable(response.AssetID, response.ObservationID);

      if (resultID != 0)
      {
        response.ResponseID = resultID;
        DataService.ExecuteDelete(response);
      }
    }

    /// <summary>
    /// Gets the identifier of the stored response for an observation of an asset.
    /// </summary>
    /// <param name="assetID">Asset identifier.</param>
    /// <param name="observationID">Observation identifier.</param>
    public static int CheckAssetResponseAvailable(int assetID, int observationID)
    {
      try
      {
        int result = DataService.ExecuteScalar<int>($"SELECT ResponseID FROM Asset_Response WHERE ObservationID = {observationID} AND AssetID = {assetID};");

        return result;
      }
      catch
      {
        return 0;
      }
    }


    /// <summary>
    /// Gets the list of observations.
    /// </summary>
    /// <returns>The list of observations.</returns>
    /// <param name="assetId">Asset identifier.</param>
    public static List<Observations> GetListOfObservations(int assetId)
    {
      var query = $"SELECT ao.AssetTypeID, Observation AS AssetObservation, ao.ObservationID, " +
        $" Response AS ResponseJson, RAGResult FROM Asset_Observation ao" +
        $" JOIN Asset_Response ar ON ao.ObservationID = ar.ObservationID" +
        $" WHERE AssetID = {assetId}";

      var result = DataService.ExecuteQuery<Observations>(query);

      return result;
    }


    /// <summary>
    /// Deletes the map entity and asset.
    /// </summary>
    /// <returns><c>true</c>, if map entity and asset was deleted, <c>false</c> otherwise.</returns>
    /// <param name="assetId">Asset identifier.</param>
    public static bool DeleteMapEntityAndAsset(int assetId)
    {
      using (var dbConnection = new SQLiteConnection(AppSettings.DbPath, true))
      {
        try
        {
          dbConnection.BeginTransaction();

          var entities = dbConnection.Query<MapEntity>($"SELECT * FROM Map_Entity WHERE AssetId = {assetId}");

          if (entities != null && entities.Count > 0)
          {
            var entityId = entities.Select(x => x.EntityID).FirstOrDefault();

            // Delete Map Entity
            dbConnection.Delete<MapEntity>(entityId);

            // Get photo entities
            var photos = dbConnection.Query<EntityPhoto>($"SELECT * FROM Entity_Photo WHERE EntityId = {entityId}");

            // Delete photos
            if (photos != null)
            {
              foreach (var photo in photos)
                dbConnection.Delete<EntityPhoto>(photo.PhotoID);
            }

            // Delete Asset
            dbConnection.Delete<Models.AssetAuditor.Asset>(assetId);

            dbConnection.Commit();

            return true;
          }
          else
          {
            return false;
          }
        }
        catch
        {
          dbConnection.Rollback();
          return false;
        }

      }
    }
  }
}
