using System.IO;
using System.Windows.Media.Imaging;

namespace IXRARIX.UI.Utilities
{
    /// <summary>
    /// The picture of the model kept in a project file's UI section.
    /// </summary>
    public static class FileImage
    {
        /// <summary>
        /// Writes the image as PNG, preceded by its length in bytes.
        /// </summary>
        public static void WriteImageUI(BinaryWriter stream, BitmapSource image)
        {
            var encoder = new PngBitmapEncoder();
            encoder.Frames.Add(BitmapFrame.Create(image));
            using var png = new MemoryStream();
            encoder.Save(png);
            stream.Write((int)png.Length);
            stream.Write(png.ToArray());
        }
    }
}
