/*
 * Distinguishes a note save as Create, the default zero, or Alter.
 */
namespace CalveLix.Shared.Models
{
    public enum EnumNotesSaveType
    {
        Create = 0,
        Alter = 1,
    }
}
