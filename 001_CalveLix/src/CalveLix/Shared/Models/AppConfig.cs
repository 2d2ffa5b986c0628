/*
 * Holds storage settings as plain strings: database name and path, backup, logger and picture
 * folders, backup file names, an Apps value and a file provider.
 */
namespace CalveLix.Shared.Models
{
    public class AppConfig
    {

        public string DbName { get; set; }

        public string BackupFolderName { get; set; }

        public string LoggerFolderName { get; set; }

        public string PictureDirectoryName { get; set; }

        public string BackUpFileName { get; set; }

        public string BackUpPicFileName { get; set; }

        public string DbPath { get; set; }

        public Apps App { get; set; }

        public string FileProvider { get; set; }
    }

}
