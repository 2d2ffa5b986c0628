// A field app's head for the library's LMV, TM, IM and Asset Auditor code: the database from the app's schema, AppSettings, photos, sign in and sync.
using CalveLix.Data;
using CalveLix.Shared;
using CalveLix.Shared.Api;
using CalveLix.Shared.Api.Base;
using CalveLix.Shared.Api.IncidentManager;
using CalveLix.Shared.Environment;
using CalveLix.Shared.Forms.Components.Network;
using CalveLix.Shared.Image;
using CalveLix.Shared.Logging;
using CalveLix.Shared.Models;
using CalveLix.Shared.Sync;
using SkiaSharp;
using SQLite;

namespace FieldApp
{
    /// <summary>
    /// Start must run before the other members, because it sets AppSettings.ImageProcessor and
    /// PicturesPath, which TakePhoto uses.
    /// </summary>
    public static class FieldHead
    {
        /// <summary>
        /// Maps each key to its app, schema file and factories; tm and lmv share LmvTm.sql. The
        /// factories give each Start fresh sync, service and data objects. An unknown key throws
        /// KeyNotFoundException at the lookup, before anything is touched.
        /// </summary>
        public static readonly Dictionary<string, (Apps App, string Schema, Func<ISyncServiceBase> Wrapper, Func<ISyncService<object, object>> Service, Func<ISyncData<object>> Data)> Heads = new()
        {
            ["lmv"] = (Apps.Legionella, "LmvTm.sql", () => new LvmSync(), () => new LvmTaskService(), () => new LvmSyncData()),
            ["tm"] = (Apps.TaskManager, "LmvTm.sql", () => new TMSync(), () => new TMTaskService(), () => new TMSyncData()),
            ["im"] = (Apps.IncidentManager, "IM.sql", () => new IMSync(), () => new IMTaskServices(), () => new IMSyncData()),
            ["aa"] = (Apps.AssetAuditor, "AssetAuditor.sql", () => new AssetAuditorSync(), () => new AssetAuditorTaskService(), () => new AssetAuditorSyncData()),
        };

        // A new device: the app's database made afresh from its schema, then the settings a head hands to the library.
        public static void Start(string app, string folder, string serverUrl)
        {
            var head = Heads[app];
            Directory.CreateDirectory(Path.Combine(folder, "Pictures"));
            AppSettings.Initialize(new AppConfig { DbName = "fieldapp.db", DbPath = Path.Combine(folder, "fieldapp.db"), LoggerFolderName = "Logs", PictureDirectoryName = "Pictures", App = head.App });
            // Removes any earlier database so the schema below starts from empty; File.Delete does
            // nothing when the file is absent.
            File.Delete(AppSettings.DbPath);
            // SQLiteConnection creates the file, and sqlite3_exec runs the whole schema script,
            // with all its statements, from the Schema folder beside the executable. The
            // connection is closed before the library opens the database.
            using (var db = new SQLiteConnection(AppSettings.DbPath))
                SQLitePCL.raw.sqlite3_exec(db.Handle, File.ReadAllText(Path.Combine(AppContext.BaseDirectory, "Schema", head.Schema)));
            // DEV settings, with the machine name as the device name and the caller's server URL.
            AppSettings.AppSpecificConfig = new ApplicationConfig { EnvName = EnvironmentName.DEV, ApiKey = "field-app", AppName = app, AppVersion = "1.0", DeviceName = System.Environment.MachineName, ServerUrl = serverUrl };
            // Load returns the settings object, so DeviceNetwork can only be attached after it.
            AppSettings.SyncSettings = SyncSettings.Load();
            AppSettings.SyncSettings.DeviceNetwork = new NetworkStatus();
            (AppSettings.SyncWrapper, AppSettings.SyncTaskService, AppSettings.SyncData) = (head.Wrapper(), head.Service(), head.Data());
            // The Thumbnails class below saves the photos and makes their resized copies.
            AppSettings.ImageProcessor = new Thumbnails();
            AppSettings.PicturesPath = Path.Combine(folder, "Pictures");
            AppSettings.LogFileDir = Path.Combine(folder, "Logs");
            // One log file per day, named yyyyMMdd.log.
            AppSettings.LogFilePath = Path.Combine(AppSettings.LogFileDir, DateTime.Now.ToString("yyyyMMdd") + ".log");
            Directory.CreateDirectory(AppSettings.LogFileDir);
            // Info level, more detailed than the Error level the Android head sets.
            Logger.LogLevel = LogLevel.Info;
        }

        public static async Task<ServiceResponse<UserLoginAccount>> SignInAsync(string email, string password)
        {
            var login = new UserLogin { Email = email, Password = password };
            // MobileLoginAsync checks the credentials; only on success is the user account fetched
            // with the same login.
            var r = await AccountService.MobileLoginAsync(login);
            // On failure the caller gets a new response holding just the login's Message and
            // ErrorCode.
            return r.Success ? await AccountService.GetLoggedInUserAsync(login) : new ServiceResponse<UserLoginAccount> { Message = r.Message, ErrorCode = r.ErrorCode };
        }

        // One run of the library's SyncService (download, then upload), waited for.
        public static Task<SyncStatus> SyncAsync(int? currentItemId = null)
        {
            // Completed by whichever callback fires first; TrySetResult ignores any later one.
            var done = new TaskCompletionSource<SyncStatus>();
            var sync = SyncService.Instance;
            sync.CurrentItemId = currentItemId;
            // Both handlers overwrite any set earlier on the shared SyncService.Instance.
            sync.SyncCompleted = () => done.TrySetResult(sync.Status);
            sync.SyncNotAllowed = (busy, state) => done.TrySetResult(SyncStatus.NotAllowed);
            // Not awaited: the returned task ends only when one of the callbacks above runs.
            sync.RunSynchronizeAsync();
            return done.Task;
        }

        // A photo as the camera page would leave it: a JPEG in PicturesPath, saved through the image processor.
        public static string TakePhoto(string label)
        {
            // A GUID in N format is 32 hex digits without dashes, which gives each photo its own
            // name.
            var name = Guid.NewGuid().ToString("N") + ".jpg";
            using var bmp = new SKBitmap(640, 480);
            using (var c = new SKCanvas(bmp))
            {
                c.Clear(SKColors.SteelBlue);
                // DrawRect takes x, y, width and height, so the orange block spans 40–600 by
                // 40–440, leaving a 40-pixel blue border.
                c.DrawRect(40, 40, 560, 400, new SKPaint { Color = SKColors.Orange });
            }
            // The canvas was disposed above, so the drawing is complete when the JPEG is written.
            // The method returns the bare name, without the folder.
            AppSettings.ImageProcessor.SaveImage(bmp, Path.Combine(AppSettings.PicturesPath, name));
            Console.WriteLine($"  photo {label}: {name}");
            return name;
        }
    }

    // Photos go up as a quarter-size thumbnail that the library reads beside the picture (name_thumb.jpg).
    public class Thumbnails : IImageProcessor<object>
    {
        public void LoadAndResizeBitmap(string fileName)
        {
            using var bmp = SKBitmap.Decode(fileName);
            // Quarter size, never below 1 pixel: 640×480 becomes 160×120, and 3×2 becomes 1×1.
            using var small = bmp.Resize(new SKImageInfo(Math.Max(1, bmp.Width / 4), Math.Max(1, bmp.Height / 4)), new SKSamplingOptions(SKFilterMode.Linear));
            // [..^4] drops the last four characters, so x.jpg gives x_thumb.jpg beside the
            // original.
            SaveImage(small, fileName[..^4] + "_thumb.jpg");
        }

        public void SaveImage(object bitmap, string fileName)
        {
            // JPEG at quality 80. bitmap must be an SKBitmap, and an existing file is overwritten.
            using var data = SKImage.FromBitmap((SKBitmap)bitmap).Encode(SKEncodedImageFormat.Jpeg, 80);
            File.WriteAllBytes(fileName, data.ToArray());
        }

        // EXIF orientation 6, 3 or 8 turns the picture upright.
        public object SetImageOrientation(object thumbnail, string orientation)
        {
            var b = (SKBitmap)thumbnail;
            var deg = orientation switch { "6" => 90, "3" => 180, "8" => 270, _ => 0 };
            // Any other orientation, including null, returns the same bitmap object untouched.
            if (deg == 0) return b;
            // Quarter turns swap width and height, so 640×480 becomes 480×640; a 180-degree turn
            // keeps the size.
            var r = deg == 180 ? new SKBitmap(b.Width, b.Height) : new SKBitmap(b.Height, b.Width);
            using var c = new SKCanvas(r);
            // Moving the origin to the new centre, rotating, then drawing the source centred on it
            // turns the picture about its middle so it fills the new bitmap.
            c.Translate(r.Width / 2f, r.Height / 2f);
            c.RotateDegrees(deg);
            c.DrawBitmap(b, -b.Width / 2f, -b.Height / 2f);
            return r;
        }
    }

}
