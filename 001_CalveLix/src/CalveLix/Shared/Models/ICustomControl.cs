/*
 * Contract for an input control that reports validity and has a settable read-only state.
 */
namespace CalveLix.Shared.Models
{
    public interface ICustomControl
    {
        bool IsValidate { get; }

        bool ReadOnly { get; set; }
    }
}
