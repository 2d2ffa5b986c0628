/*
 * Holds a single integer value in one settable property.
 */
namespace CalveLix.Shared.Models
{
    public class IntCast
    {
        public int PropInt { get; set; }
    }
}
