using System.Threading.Tasks;

namespace CalveLix.Shared.Forms.Interfaces
{
    /// <summary>
    /// Defines the file system for the mobile app.
    /// </summary>
    public interface IFileSystem
    {
        /// <summary>
        /// Helps you to zip the given filenames.
        /// </summary>
        /// <param name="filenames">Full file path and its name for all the files to be zipped.</param>
        /// <param name="destination">Full destination file path and its name </param>
        void ExportZip(string[] filenames, string destination);

        /// <summary>
        /// Helps you to get the Image Bytes based on the given filename and its extension
        /// </summary>
        /// <param name="filename">File Name</param>
        /// <param name="extension">File Extension</param>
        /// <param name="isOriginalImage">If requesting original image</param>
        /// <param name="isStreamImage">If requesting the image as a stream</param>
        Task<object> GetImageBytesAsync(string filename, string extension = "", bool isOriginalImage = true, bool isStreamImage = false);
    }
}
