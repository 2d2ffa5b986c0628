/*
 * Navigation targets for IMenuNavigation.StartAct, with Login as the default zero value.
 */
using System;

namespace CalveLix.Shared.Forms
{
    /// <summary>
    /// Enum type use to represent activity list.
    /// </summary>
    public enum ActivityList
    {
        Login,
        Main,
        Pop
    }
}
