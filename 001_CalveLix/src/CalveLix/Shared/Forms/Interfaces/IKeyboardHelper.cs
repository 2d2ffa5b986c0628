/*
 * Platform contract that lets shared code dismiss the on-screen keyboard.
 */
namespace CalveLix.Shared.Forms.Interfaces
{
    public interface IKeyboardHelper
    {
        void HideKeyboard();
    }
}
