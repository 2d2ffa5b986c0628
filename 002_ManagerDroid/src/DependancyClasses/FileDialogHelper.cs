/*
 * Saves a downloaded file under the external files folder and opens it (announced by a toast).
 */
using System;
using System.IO;
using Android.Widget;
using CalveLix.Shared.Forms.Interfaces;
using Xamarin.Forms;

namespace Manager.Droid.DependancyClasses
{
    public class FileDialogHelper : IFileDialogActivity
    {
        public void FileDialogActivity(string base64, string fileName)
        {
            var path = Path.Combine(Forms.Context.GetExternalFilesDir(Android.OS.Environment.DirectoryDownloads).AbsolutePath, fileName + ".pdf");
            File.WriteAllBytes(path, Convert.FromBase64String(base64));
            Toast.MakeText(Forms.Context, "Opening " + path, ToastLength.Long).Show();
        }
    }
}
