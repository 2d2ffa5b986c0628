/*
 * Copies the app's database, pictures and log files into a staging folder, packs them into two zip
 * archives through the platform file-system service, then deletes the staging folder.
 * ExportDataAsync is the entry point. It shows a notice and creates the staging folder, which
 * ExportDataProcess needs before it writes anything. It then runs ExportDataProcess on a worker
 * thread and reports success. Any exception is logged rather than rethrown, so a failure shows no
 * success notice.
 */
using System;
using System.IO;
using System.Linq;
using System.Threading.Tasks;
using CalveLix.Shared.Forms.Interfaces;
using CalveLix.Shared.Logging;
using Xamarin.Forms;

namespace CalveLix.Shared.Forms.Components.FileSystem
{
    public static class ExportFiles
    {
        /// <summary>
        /// Returns without doing anything when the folder already exists, so it is safe to call on
        /// every export.
        /// </summary>
        public static void CreateDirectory(string path)
        {
            DirectoryInfo directoryInfo = new DirectoryInfo(path);

            if (directoryInfo.Exists)
            {
                return;
            }
            else
            {
                directoryInfo.Create();
            }
        }
        /// <summary>
        /// Deletes recursively with all contents, and a missing path is ignored.
        /// </summary>
        public static void DeleteDirectory(string path)
        {
            if (Directory.Exists(path))
            {
                Directory.Delete(path, true);
            }
        }
        public static async Task ExportDataAsync()
        {
            try
            {
                DependencyService.Get<INotification>().Alert("Exporting...!", TSpan.TShort);
                CreateDirectory(AppSettings.DBBackupPath);

                await Task.Delay(3000);
                // ConfigureAwait(true) resumes on the captured context, so the success alert below
                // is raised from there rather than from the worker thread.
                await Task.Run(() =>
                {
                    ExportDataProcess();
                }).ConfigureAwait(true);

                DependencyService.Get<INotification>().Alert("Success", TSpan.TShort);
            }
            catch (System.Exception ex)
            {
                // Exceptions from every step, including the worker, end here and are not rethrown,
                // so the caller cannot see that the export failed.
                Logger.LogException("FileSystem",
                "ExportData",
                ex.Message, ex, ex.StackTrace, false, true);
            }
        }

        public static void ExportDataProcess()
        {
            #region Copy Database File 

            // The staging folder must already exist, which ExportDataAsync guarantees.
            // FileMode.Create overwrites an earlier copy.
            string databaseBackupPath = Path.Combine(AppSettings.DBBackupPath, AppSettings.DatabaseFileName);

            using (BinaryReader reader = new BinaryReader(new FileStream(AppSettings.DbPath, FileMode.Open)))
            {
                using (BinaryWriter writer = new BinaryWriter(new FileStream(databaseBackupPath, FileMode.Create)))
                {
                    byte[] buffer = new byte[2048];
                    int length = 0;
                    // The last read can return fewer bytes than the buffer holds, so only that
                    // many are written. For example, a 5000-byte file is written as 2048, 2048 and
                    // then 904 bytes.
                    while ((length = reader.Read(buffer, 0, buffer.Length)) > 0)
                    {
                        writer.Write(buffer, 0, length);
                    }
                }
            }

            #endregion

            #region Copy Picture Directory

            string pictureBackupPath = Path.Combine(AppSettings.DBBackupPath, AppSettings.PictureFileName);
            CreateDirectory(pictureBackupPath);

            if (Directory.Exists(AppSettings.PicturesPath))
            {
                // Subfolders are recreated first so that File.Copy below always has a parent
                // folder to write into.
                foreach (string dirPath in Directory.GetDirectories(AppSettings.PicturesPath, "*",
                 SearchOption.AllDirectories))
                {
                    Directory.CreateDirectory(dirPath.Replace(AppSettings.PicturesPath,
                        pictureBackupPath));
                }
            }


            if (Directory.Exists(AppSettings.PicturesPath))
            {
                foreach (string newPath in Directory.GetFiles(AppSettings.PicturesPath, "*.*",
                    SearchOption.AllDirectories))
                {
                    File.Copy(newPath, newPath.Replace(AppSettings.PicturesPath,
                        pictureBackupPath), true);
                }
            }


            #endregion

            #region Copy Logger Directory
            string loggerBackupPath = Path.Combine(AppSettings.DBBackupPath, AppSettings.LoggerFolderName);
            CreateDirectory(loggerBackupPath);
            // Creating the log folder first means the existence check below always passes, even on
            // a device with no logs yet.
            CreateDirectory(AppSettings.LogFileDir);

            if (Directory.Exists(AppSettings.LogFileDir))
            {
                foreach (var newPath in Directory.GetFiles(AppSettings.LogFileDir, "*.*",
                    SearchOption.AllDirectories))
                {
                    File.Copy(newPath, newPath.Replace(AppSettings.LogFileDir, loggerBackupPath), true);
                }
            }

            #endregion

            // Takes the parent of the staging folder. For example, "/data/app/Backup" gives
            // "/data/app", so the log archive becomes "/data/app/" plus BackUpFileName.
            int levelIndex = AppSettings.DBBackupPath.LastIndexOf('/');
            string loggerBackupDirPath = AppSettings.DBBackupPath.Substring(0, levelIndex) + "/" + AppSettings.BackUpFileName;
            string picBackupPath = AppSettings.DBBackupPath.Substring(0, levelIndex) + "/" + AppSettings.BackupFolderName + "/" + AppSettings.BackUpPicFileName;

            // Only .jpg files go into the picture archive, so copied pictures with other
            // extensions are left out.
            DependencyService.Get<IFileSystem>().ExportZip(Directory.GetFiles(AppSettings.DBBackupPath, "*.jpg",
                SearchOption.AllDirectories),
                picBackupPath);
            // The second archive takes every .log, .db and .zip file in staging, and Union drops
            // any duplicate paths.
            DependencyService.Get<IFileSystem>().ExportZip(Directory.GetFiles(AppSettings.DBBackupPath, "*.log",
                SearchOption.AllDirectories).Union(Directory.GetFiles(AppSettings.DBBackupPath, "*.db",
                SearchOption.AllDirectories)).Union(
                    Directory.GetFiles(AppSettings.DBBackupPath, "*.zip",
                SearchOption.AllDirectories)
                ).ToArray(), loggerBackupDirPath);

            // This runs only after both archives are written. If an earlier step throws, the
            // staging folder is left in place.
            DeleteDirectory(AppSettings.DBBackupPath);
        }
    }
}
