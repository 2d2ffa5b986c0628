/*
 * Links a named contact type to an organisation type by ID.
 */
namespace CalveLix.Shared.Models
{
    public class ContactType
    {
        public int ContactTypeID { get; set; }

        public string ContactTypeName { get; set; }

        public int OrgTypeID { get; set; }
    }
}
