/*
 * Shows a stored signature image and the signer's name in a popup. Other code supplies the picture
 * by calling the static ShowImageAction with a file name and a name. The handler resolves the file
 * under AppSettings.PicturesPath and updates the bound properties, and the close command pops the
 * top popup.
 */
using Rg.Plugins.Popup.Services;
using System;
using System.IO;
using System.Windows.Input;
using Xamarin.Forms;

namespace CalveLix.Shared.Forms.ViewModels
{
    public class SignaturePopupViewModel : BaseViewModel
    {
        public SignaturePopupViewModel()
        {
            CloseCommand = new Command(CloseClicked);

            // Clearing the action before subscribing leaves only this instance's handler, so calls
            // reach the most recently built view model and not older ones.
            if (ShowImageAction != null)
            {
                ShowImageAction = null;
            }
            ShowImageAction += ShowImage;
        }

        public static Action<string, string> ShowImageAction { get; set; }

        private ImageSource _signatureImage;
        public ImageSource SignatureImage
        {
            get => _signatureImage;
            set
            {
                if (_signatureImage != value)
                {
                    _signatureImage = value;
                    OnPropertyChanged("SignatureImage");
                }
            }
        }

        private string _name;
        public string Name
        {
            get => _name;
            set
            {
                if (_name !=value)
                {
                    _name = value;
                    OnPropertyChanged("Name");
                }
            }
        }

        public ICommand CloseCommand { get; set; }

        private async void CloseClicked(object obj)
        {
            await PopupNavigation.Instance.PopAsync();
        }

        private void ShowImage(string file, string name)
        {
            SignatureImage = ImageSource.FromFile(Path.Combine(AppSettings.PicturesPath, file));
            Name = name;
        }
    }
}
