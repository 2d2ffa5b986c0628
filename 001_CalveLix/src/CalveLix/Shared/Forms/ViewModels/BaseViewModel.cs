/*
 * Base for view models that raise PropertyChanged by property name, and the null check skips
 * raising when nothing is subscribed.
 */
using System.ComponentModel;

namespace CalveLix.Shared.Forms.ViewModels
{
    public class BaseViewModel : INotifyPropertyChanged
    {
        public event PropertyChangedEventHandler PropertyChanged;

        protected virtual void OnPropertyChanged(string propertyName)
        {
            if (PropertyChanged != null)
            {
                PropertyChanged(this, new PropertyChangedEventArgs(propertyName));
            }
        }
    }
}
