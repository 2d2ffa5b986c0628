/*
 * Static slot for a shared IMenuNavigation, which stays null until some code assigns it.
 */
using CalveLix.Shared.Forms.Interfaces;

namespace CalveLix.Shared.Forms
{
    public static class Util
    {
        public static IMenuNavigation ImenuNavigation { get; set; }
    }
}
