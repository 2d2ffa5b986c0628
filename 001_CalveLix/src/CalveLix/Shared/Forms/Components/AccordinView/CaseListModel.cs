/*
 * Holds one accordion entry's Xamarin.Forms views, its original size, whether it is open and its
 * position.
 */
using System;
using Xamarin.Forms;

namespace CalveLix.Shared.Forms.Components.AccordinView
{
    public class CaseListModel
    {
        public View View { get; set; }
        public View Cell { get; set; }
        public Size OriginalSize { get; set; }
        public bool IsOpen { get; set; }
        public int Index { get; set; }
    }
}
