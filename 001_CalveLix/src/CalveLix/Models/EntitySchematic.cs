/*
 * Named entity schematic stored as Entity_Schematic; its key is PrimaryKey but not AutoIncrement,
 * and ToString yields the name.
 */
using CalveLix.Shared.Data.Base;

namespace CalveLix.Models
{
    [Table(TABLENAME)]
    public class EntitySchematic
    {
        private const string TABLENAME = "Entity_Schematic";

        [PrimaryKey]
        public int EntitySchematicID { get; set; }
        public string EntitySchematicName { get; set; }

        public override string ToString()
        {
            return EntitySchematicName;
        }

        public int? OrgID { get; set; }
    }
}
