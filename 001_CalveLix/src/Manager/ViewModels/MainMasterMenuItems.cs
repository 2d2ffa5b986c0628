/*
 * Plain data for one menu entry, whose Id decides which page a tap opens; its setters raise no
 * change events.
 */
using Xamarin.Forms;

namespace Manager.ViewModels
{
    public class MainMasterMenuItems
    {        
        public int Id { get; set; }        
        public string Image { get; set; }
        public string MenuName { get; set; }
        public Color BackgroundColor { get; set; }
        public bool IsSelected { get; set; }
    }
}
