/*
 * Links one entity id to a building id and an asset id, with a string EntityType, under the table
 * name Map_Entity.
 */
using CalveLix.Shared.Data.Base;

namespace CalveLix.Models
{
    [Table(TABLENAME)]
    public class MapEntity
    {
        private const string TABLENAME = "Map_Entity";

        [PrimaryKey, AutoIncrement]
        public int EntityID { get; set; }

        public int BuildingID { get; set; }

        public int AssetID { get; set; }

        public string EntityType { get; set; }
    }
}
