namespace CalveLix.Shared.Image
{
    /// <summary>
    /// WARNING Only use the methods if you have a set file directory, e.g. Zallazo/Photos
    /// </summary>
    public interface IImageProcessor<B>
    {
        /// <summary>
        /// Loads and resizes a bitmap.
        /// </summary>
        /// <param name="fileName">File name.</param>
        void LoadAndResizeBitmap(string fileName);

        /// <summary>
        /// Saves the image.
        /// </summary>
        /// <param name="bitmap">Bitmap.</param>
        /// <param name="fileName">File name.</param>
        void SaveImage(B bitmap, string fileName);

        /// <summary>
        /// To set the image orientation.
        /// </summary>
        /// <param name="thumbnail">Thumbnail.</param>
        /// <param name="orientation">Orientation.</param>
        B SetImageOrientation(B thumbnail, string orientation);
    }
}
