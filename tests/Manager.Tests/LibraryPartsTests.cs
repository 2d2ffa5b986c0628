/*
 * Tests two shared library parts inside the app started by AppHost. The signature pad's saved
 * image is checked on disk and then shown in a popup. The data export must pack the database,
 * pictures and logs into one archive. Both tests start with no stored user and read their results
 * from the data folder and the launcher's toast and error lists.
 */
using System.IO;
using System.IO.Compression;
using System.Linq;
using Android;
using CalveLix.Shared;
using CalveLix.Shared.Forms.Components.FileSystem;
using CalveLix.Shared.Forms.Components.Signature.Views;
using CalveLix.Shared.Forms.ViewModels;
using Rg.Plugins.Popup.Services;
using SignaturePad.Forms;
using SkiaSharp;
using Xamarin.Forms;
using Xunit;

namespace Manager.Tests
{
    public class LibraryPartsTests
    {
        [Fact]
        public void J18_SignatureSavedAsJpegAndShownInPopup()
        {
            AppHost.Start();
            string saved = null;
            // SaveAction is a static hook. Replacing it captures the file name the page hands
            // over, so saved stays null until a real save happens.
            SignaturePage.SaveAction = n => saved = n;
            Launcher.Run(() => Application.Current.MainPage.Navigation.PushModalAsync(new SignaturePage()));
            Launcher.WaitIdle();
            var save = (Button)Launcher.Find("btn_save");
            var canvas = ((SignaturePadView)Launcher.Find("sig_view")).SignaturePadCanvas;
            // One three-point stroke counts as a signature. Stroke is needed twice because CLEAR
            // empties the pad.
            void Stroke() => Launcher.Run(() => canvas.AddStroke(new Point(10, 10), new Point(80, 60), new Point(150, 20)));

            // This tap comes before any stroke, so the null check below proves an empty pad never
            // reaches SaveAction.
            Launcher.Tap(save);
            Launcher.WaitIdle();
            Assert.Null(saved);
            Stroke();
            Assert.True(save.IsEnabled);
            Launcher.Tap("CLEAR");
            Assert.False(save.IsEnabled);
            Stroke();
            Launcher.Tap("DONE");
            Launcher.WaitIdle();

            // The name is fourteen digits followed by _Sign.jpg, and the file itself lands in
            // external/Pictures.
            Assert.Matches(@"^\d{14}_Sign\.jpg$", saved);
            var file = Path.Combine(AppHost.DataDir, "external", "Pictures", saved);
            Assert.Equal(new byte[] { 0xFF, 0xD8, 0xFF }, File.ReadAllBytes(file).Take(3));
            // Decoding proves the bytes form a readable image. At least one dark pixel (red below
            // 80) shows the stroke was drawn onto it.
            using (var bmp = SKBitmap.Decode(file))
                Assert.Contains(bmp.Pixels, p => p.Red < 80);

            Launcher.Run(() => PopupNavigation.Instance.PushAsync(new SignaturePopup()));
            Launcher.WaitIdle();
            // ShowImageAction is called directly with the saved name and a display name. The popup
            // must show that name as text and an Image keyed by the full file path.
            Launcher.Run(() => SignaturePopupViewModel.ShowImageAction(saved, "Anna Hughes"));
            Assert.NotNull(Launcher.Find("Anna Hughes"));
            Assert.IsType<Image>(Launcher.Find(file));
            Launcher.Tap("Close");
            Launcher.WaitIdle();
            Assert.Empty(Launcher.PopupStack);
            Assert.Empty(Launcher.Errors);
        }

        [Fact]
        public async System.Threading.Tasks.Task J19_ExportPacksDatabasePicturesAndLogs_FailureShowsNoSuccess()
        {
            AppHost.Start();
            var ext = Path.Combine(AppHost.DataDir, "external");
            Directory.CreateDirectory(Path.Combine(ext, "Pictures", "visit"));
            File.WriteAllText(Path.Combine(ext, "Pictures", "a_Sign.jpg"), "a");
            File.WriteAllText(Path.Combine(ext, "Pictures", "visit", "b.jpg"), "b");
            File.WriteAllText(Path.Combine(ext, "Pictures", "c.png"), "c");
            // No folder is created for Logs here, so this line relies on the app having made it
            // already.
            File.WriteAllText(Path.Combine(ext, "Logs", "20240101_0.log"), "log");
            var zip = Path.Combine(ext, "ManagerBackup.zip");

            // The target is taken by a folder: the export fails, logs it and shows no success.
            Directory.CreateDirectory(zip);
            // With a folder on the zip path, only the first toast appears, and the Backup staging
            // folder with Manager.db stays behind.
            await Launcher.Run(() => ExportFiles.ExportDataAsync());
            Assert.Equal(new[] { "Exporting...!" }, Launcher.Toasts);
            Assert.True(File.Exists(Path.Combine(ext, "Backup", "Manager.db")));

            Directory.Delete(zip);
            Launcher.Toasts.Clear();
            // Once the folder is gone the same call succeeds, adds "Success" and removes the
            // staging folder.
            await Launcher.Run(() => ExportFiles.ExportDataAsync());
            Assert.Equal(new[] { "Exporting...!", "Success" }, Launcher.Toasts);
            Assert.False(Directory.Exists(Path.Combine(ext, "Backup")));
            using (var backup = ZipFile.OpenRead(zip))
            {
                Assert.Equal(new FileInfo(AppSettings.DbPath).Length, backup.GetEntry("Manager.db").Length);
                Assert.Equal("log", new StreamReader(backup.GetEntry("20240101_0.log").Open()).ReadToEnd());
                // Pictures are packed as a zip nested inside the backup, and only the two .jpg
                // files go in.
                using (var pics = new ZipArchive(backup.GetEntry("ManagerPictures.zip").Open()))
                    Assert.Equal(new[] { "a_Sign.jpg", "b.jpg" }, pics.Entries.Select(e => e.Name).OrderBy(n => n));
                Assert.DoesNotContain(backup.Entries, e => e.Name == "c.png");
            }
            Assert.Empty(Launcher.Errors);
        }
    }
}
