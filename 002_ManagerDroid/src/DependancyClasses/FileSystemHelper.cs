/*
 * Zips files for the export, and reads stored pictures.
 */
using System.IO;
using System.IO.Compression;
using System.Threading.Tasks;
using CalveLix.Shared;
using CalveLix.Shared.Forms.Interfaces;

namespace Manager.Droid.DependancyClasses
{
    public class FileSystemHelper : IFileSystem
    {
        /// <summary>
        /// Disposing the archive finishes it and closes the stream from File.Create, which empties
        /// any existing file at destination. Entries are flat: each keeps only its file name, not
        /// its folder.
        /// </summary>
        public void ExportZip(string[] filenames, string destination)
        {
            using (var zip = new ZipArchive(File.Create(destination), ZipArchiveMode.Create))
            {
                foreach (var file in filenames)
                    zip.CreateEntryFromFile(file, Path.GetFileName(file));
            }
        }

        public async Task<object> GetImageBytesAsync(string filename, string extension = "", bool isOriginalImage = true, bool isStreamImage = false)
        {
            // extension is appended exactly as given, so it must carry its own dot, as in "a1" +
            // ".jpg".
            var bytes = await File.ReadAllBytesAsync(Path.Combine(AppSettings.PicturesPath, filename + extension));
            // Returns either a MemoryStream over the bytes or the byte array itself, so callers
            // cast according to the flag they passed.
            return isStreamImage ? new MemoryStream(bytes) : (object)bytes;
        }
    }
}
