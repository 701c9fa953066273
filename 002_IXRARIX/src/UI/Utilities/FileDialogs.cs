using System.Linq;
using Microsoft.Win32;

namespace IXRARIX.UI.Utilities
{
    public static class FileDialogs
    {
        /// <summary>
        /// Asks where to save a file of one type, e.g. ("Visual Analysis", ".vap"); false when
        /// cancelled.
        /// </summary>
        public static bool GetFilePathAndName(string description, string extension, out string fileName)
            => GetFilePathAndName(description, new[] { description }, new[] { extension }, out fileName);

        /// <summary>
        /// Asks where to save a file of one of several types, one filter per name and extension.
        /// </summary>
        public static bool GetFilePathAndName(string title, string[] names, string[] extensions, out string fileName)
        {
            var dialog = new SaveFileDialog
            {
                Title = title,
                DefaultExt = extensions[0],
                AddExtension = true,
                Filter = string.Join("|", names.Zip(extensions, (n, x) => $"{n} (*{x})|*{x}")),
            };
            bool ok = dialog.ShowDialog() == true;
            fileName = ok ? dialog.FileName : null;
            return ok;
        }
    }
}
