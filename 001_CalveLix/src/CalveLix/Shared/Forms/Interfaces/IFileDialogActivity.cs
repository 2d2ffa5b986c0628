namespace CalveLix.Shared.Forms.Interfaces
{
    /// <summary>
    /// Handles opening a file dialog for a given file.
    /// </summary>
    public interface IFileDialogActivity
    {
        /// <summary>
        /// Opens the file dialog for the given file content.
        /// </summary>
        /// <param name="base64">File content in base64.</param>
        /// <param name="fileName">Name of the file.</param>
        void FileDialogActivity(string base64, string fileName);
    }
}
