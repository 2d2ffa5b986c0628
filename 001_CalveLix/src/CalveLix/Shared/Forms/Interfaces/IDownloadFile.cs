using Xamarin.Essentials;
namespace CalveLix.Shared.Forms.Interfaces
{
    /// <summary>
    /// Handles the downloading file. 
    /// </summary>
    public interface IDownloadFile
    {
        /// <summary>
        /// Defines the implementation for handling the downloading file.
        /// </summary>
        /// <param name="base64">Handles the downloading of File.</param>
        /// <param name="title">Title that to be displayed.</param>
        void DownloadFile(string base64,string title);
    }
}
