/*
 * Platform contract that lets shared code force the screen into portrait.
 */
namespace CalveLix.Shared.Forms.Interfaces
{
    public interface IOrientation
    {
        void ForceToPortrait();
    }
}
