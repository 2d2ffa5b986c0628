/*
 * Saves a downloaded file and opens it, as the file dialog does.
 */
using CalveLix.Shared.Forms.Interfaces;

namespace Manager.Droid.DependancyClasses
{
    public class DownloadFileHelper : IDownloadFile
    {
        public void DownloadFile(string base64, string title)
        {
            new FileDialogHelper().FileDialogActivity(base64, title);
        }
    }
}
